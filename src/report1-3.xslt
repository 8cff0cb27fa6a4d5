<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
<xsl:output method="html" encoding="UTF-8"/>
<!-- Pie: one circle per area whose dash covers its share; the circumference is 100. -->
<xsl:variable name="t" select="/report/footer/total + (/report/footer/total = 0)"/>
<xsl:variable name="colors" select="'#3366cc#dc3912#ff9900#109618#990099#0099c6#dd4477#66aa00#b82e2e'"/>
<xsl:template match="/report">
<html><head><meta http-equiv="X-UA-Compatible" content="IE=edge"/><title>Είσοδοι οχημάτων</title></head><body>
<h2>Είσοδοι οχημάτων</h2>
<p>Από: <xsl:value-of select="header/datefrom"/>&#160;<xsl:value-of select="header/timefrom"/>
&#160; Έως: <xsl:value-of select="header/dateto"/>&#160;<xsl:value-of select="header/timeto"/></p>
<svg xmlns="http://www.w3.org/2000/svg" width="320" height="320" viewBox="-32 -32 64 64">
<g transform="rotate(-90)" fill="none" stroke-width="31.831">
<xsl:for-each select="body/row">
<circle r="15.9155" stroke="{substring($colors, position() * 7 - 6, 7)}"
 stroke-dasharray="{count * 100 div $t} 100" stroke-dashoffset="{-sum(preceding-sibling::row/count) * 100 div $t}"/>
</xsl:for-each>
</g>
</svg>
<table cellpadding="3">
<tr><th/><th align="left">Χώρος</th><th>Είσοδοι</th><th>%</th></tr>
<xsl:for-each select="body/row">
<tr><td style="background:{substring($colors, position() * 7 - 6, 7)}" width="16"/>
<td><xsl:value-of select="area"/></td><td align="right"><xsl:value-of select="count"/></td>
<td align="right"><xsl:value-of select="format-number(count * 100 div $t, '0.0')"/></td></tr>
</xsl:for-each>
<tr><td/><th align="left">Σύνολο</th><th align="right"><xsl:value-of select="footer/total"/></th><td/></tr>
</table>
</body></html>
</xsl:template>
</xsl:stylesheet>
