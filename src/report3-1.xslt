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
<span title="{.}" style="display:inline-block;width:9px;background:{substring('#393#c33#36c', position() * 4 - 3, 4)};height:{round(. * 200 div $m)}px"/>
</xsl:template>
<xsl:template match="/report">
<html><head><title>Ημερήσιο διάγραμμα οχημάτων</title></head><body>
<h2>Ημερήσιο διάγραμμα οχημάτων</h2>
<p>Ημερομηνία: <xsl:value-of select="header/date"/><br/>
Χώροι: <xsl:for-each select="header/area"><xsl:value-of select="areaname"/><xsl:if test="position() != last()">, </xsl:if></xsl:for-each></p>
<p><span style="background:#393">&#160;&#160;&#160;</span> Είσοδοι &#160;
<span style="background:#c33">&#160;&#160;&#160;</span> Έξοδοι &#160;
<span style="background:#36c">&#160;&#160;&#160;</span> Παραμένοντα</p>
<table cellspacing="3">
<tr valign="bottom" style="height:204px">
<xsl:for-each select="body/row/timerecord">
<td><xsl:apply-templates select="in|out|left"/></td>
</xsl:for-each>
</tr>
<tr align="center"><xsl:for-each select="body/row"><td><xsl:value-of select="substring(time, 1, 2)"/></td></xsl:for-each></tr>
</table>
<table border="1" cellpadding="3">
<tr><th>Ώρα</th><th>Είσοδοι</th><th>Έξοδοι</th><th>Παραμένοντα</th></tr>
<xsl:for-each select="body/row">
<tr><td><xsl:value-of select="time"/></td><td align="right"><xsl:value-of select="timerecord/in"/></td>
<td align="right"><xsl:value-of select="timerecord/out"/></td><td align="right"><xsl:value-of select="timerecord/left"/></td></tr>
</xsl:for-each>
<tr><th>Σύνολο</th><th align="right"><xsl:value-of select="sum(body/row/timerecord/in)"/></th>
<th align="right"><xsl:value-of select="sum(body/row/timerecord/out)"/></th><th/></tr>
</table>
</body></html>
</xsl:template>
</xsl:stylesheet>
