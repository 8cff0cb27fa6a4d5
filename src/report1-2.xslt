<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
<xsl:output method="html" encoding="UTF-8"/>
<xsl:variable name="max">
<xsl:for-each select="/report/body/row/count">
<xsl:sort data-type="number" order="descending"/>
<xsl:if test="position()=1"><xsl:value-of select="."/></xsl:if>
</xsl:for-each>
</xsl:variable>
<xsl:variable name="m" select="$max + ($max = 0)"/>
<xsl:template match="/report">
<html><head><title>Είσοδοι οχημάτων</title></head><body>
<h2>Είσοδοι οχημάτων</h2>
<p>Από: <xsl:value-of select="header/datefrom"/>&#160;<xsl:value-of select="header/timefrom"/>
&#160; Έως: <xsl:value-of select="header/dateto"/>&#160;<xsl:value-of select="header/timeto"/></p>
<table cellpadding="3">
<tr><th align="left">Χώρος</th><th>Είσοδοι</th><th/></tr>
<xsl:for-each select="body/row">
<tr><td><xsl:value-of select="area"/></td><td align="right"><xsl:value-of select="count"/></td>
<td><div style="background:#36c;height:14px;width:{round(count * 400 div $m)}px"/></td></tr>
</xsl:for-each>
<tr><th align="left">Σύνολο</th><th align="right"><xsl:value-of select="footer/total"/></th><td/></tr>
</table>
</body></html>
</xsl:template>
</xsl:stylesheet>
