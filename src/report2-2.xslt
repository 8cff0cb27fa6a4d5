<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
<xsl:output method="html" encoding="UTF-8"/>
<xsl:variable name="max">
<xsl:for-each select="/report/body/row/timerecord/*[self::in or self::out or self::left]">
<xsl:sort data-type="number" order="descending"/>
<xsl:if test="position()=1"><xsl:value-of select="."/></xsl:if>
</xsl:for-each>
</xsl:variable>
<xsl:variable name="m" select="$max + ($max = 0)"/>
<xsl:template match="timerecord/*">
<span title="{.}" style="display:inline-block;width:7px;background:{substring('#393#c33#36c', position() * 4 - 3, 4)};height:{round(. * 120 div $m)}px"/>
</xsl:template>
<xsl:template match="/report">
<html><head><title>Ωριαία κατανομή</title></head><body>
<h2>Ωριαία κατανομή</h2>
<p>Ημερομηνία: <xsl:value-of select="header/date"/></p>
<p><span style="background:#393">&#160;&#160;&#160;</span> Είσοδοι &#160;
<span style="background:#c33">&#160;&#160;&#160;</span> Έξοδοι &#160;
<span style="background:#36c">&#160;&#160;&#160;</span> Παραμένοντα</p>
<xsl:for-each select="body/row[1]/timerecord">
<xsl:variable name="id" select="areaid"/>
<h3><xsl:value-of select="area"/></h3>
<table cellspacing="2">
<tr valign="bottom" style="height:124px">
<xsl:for-each select="/report/body/row/timerecord[areaid = $id]">
<td><xsl:apply-templates select="in|out|left"/></td>
</xsl:for-each>
</tr>
<tr align="center"><xsl:for-each select="/report/body/row"><td><xsl:value-of select="substring(time, 1, 2)"/></td></xsl:for-each></tr>
</table>
</xsl:for-each>
</body></html>
</xsl:template>
</xsl:stylesheet>
