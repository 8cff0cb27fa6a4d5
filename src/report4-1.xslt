<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
<xsl:output method="html" encoding="UTF-8"/>
<xsl:variable name="max">
<xsl:for-each select="/report/body/row/visits">
<xsl:sort data-type="number" order="descending"/>
<xsl:if test="position()=1"><xsl:value-of select="."/></xsl:if>
</xsl:for-each>
</xsl:variable>
<xsl:variable name="m" select="$max + ($max = 0)"/>
<xsl:template match="/report">
<html><head><title>Επισκεψιμότητα</title></head><body>
<h2>Επισκεψιμότητα</h2>
<p>Μήνας: <xsl:value-of select="header/smonth"/>&#160;<xsl:value-of select="header/year"/><br/>
Ώρα: <xsl:value-of select="header/timefrom"/> - <xsl:value-of select="header/timeto"/><br/>
Ημέρες: <xsl:value-of select="header/selecteddays"/><br/>
Χώροι: <xsl:for-each select="header/area"><xsl:value-of select="areaname"/><xsl:if test="position() != last()">, </xsl:if></xsl:for-each></p>
<table cellpadding="3">
<tr><th align="left">Ημερομηνία</th><th>Είσοδοι</th><th/></tr>
<xsl:for-each select="body/row">
<tr><td><xsl:value-of select="date"/></td><td align="right"><xsl:value-of select="visits"/></td>
<td><div style="background:#36c;height:14px;width:{round(visits * 400 div $m)}px"/></td></tr>
</xsl:for-each>
</table>
<table border="1" cellpadding="3">
<tr><th>Σύνολο</th><th>Ημέρες</th><th>Μέσος όρος</th></tr>
<tr align="right"><td><xsl:value-of select="footer/total"/></td><td><xsl:value-of select="footer/count"/></td><td><xsl:value-of select="footer/average"/></td></tr>
</table>
</body></html>
</xsl:template>
</xsl:stylesheet>
