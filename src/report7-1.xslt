<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
<xsl:output method="html" encoding="UTF-8"/>
<!-- Each period element starts with its number (1..3); yearN in the header is its year. -->
<xsl:variable name="max">
<xsl:for-each select="/report/body/period/row/visits">
<xsl:sort data-type="number" order="descending"/>
<xsl:if test="position()=1"><xsl:value-of select="."/></xsl:if>
</xsl:for-each>
</xsl:variable>
<xsl:variable name="m" select="$max + ($max = 0)"/>
<xsl:template name="bar">
<xsl:param name="v"/>
<td align="left"><div style="background:#36c;height:14px;width:{round($v * 400 div $m)}px"/></td>
</xsl:template>
<xsl:template match="/report">
<html><head><title>Σύγκριση επισκεψιμότητας μηνών</title></head><body>
<h2>Σύγκριση επισκεψιμότητας μηνών</h2>
<p>Μήνες: <xsl:value-of select="header/monthfrom"/> - <xsl:value-of select="header/monthto"/><br/>
Ώρα: <xsl:value-of select="header/timefrom"/> - <xsl:value-of select="header/timeto"/><br/>
Ημέρες: <xsl:value-of select="header/selecteddays"/><br/>
Χώροι: <xsl:for-each select="header/area"><xsl:value-of select="areaname"/><xsl:if test="position() != last()">, </xsl:if></xsl:for-each></p>
<table border="1" cellpadding="3">
<tr><th>Έτος</th><th>Σύνολο</th><th>Ημέρες</th><th>Μέσος όρος</th><th/></tr>
<xsl:for-each select="footer/period">
<tr align="right"><td><xsl:value-of select="/report/header/*[name() = concat('year', normalize-space(current()/text()))]"/></td>
<td><xsl:value-of select="total"/></td><td><xsl:value-of select="count"/></td><td><xsl:value-of select="average"/></td>
<xsl:call-template name="bar"><xsl:with-param name="v" select="average"/></xsl:call-template></tr>
</xsl:for-each>
</table>
<xsl:for-each select="body/period">
<h3><xsl:value-of select="/report/header/*[name() = concat('year', normalize-space(current()/text()))]"/></h3>
<table cellpadding="3">
<tr><th align="left">Ημερομηνία</th><th>Είσοδοι</th><th/></tr>
<xsl:for-each select="row">
<tr><td><xsl:value-of select="date"/></td><td align="right"><xsl:value-of select="visits"/></td>
<xsl:call-template name="bar"><xsl:with-param name="v" select="visits"/></xsl:call-template></tr>
</xsl:for-each>
</table>
</xsl:for-each>
</body></html>
</xsl:template>
</xsl:stylesheet>
