<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
<xsl:output method="html" encoding="UTF-8"/>
<!-- The chart shows the hourly averages of the total elements. -->
<xsl:variable name="max">
<xsl:for-each select="/report/body/total/timerecord/*[starts-with(name(), 'avg')]">
<xsl:sort data-type="number" order="descending"/>
<xsl:if test="position()=1"><xsl:value-of select="."/></xsl:if>
</xsl:for-each>
</xsl:variable>
<xsl:variable name="m" select="$max + ($max = 0)"/>
<xsl:template match="timerecord/*">
<span title="{.}" style="display:inline-block;width:9px;background:{substring('#393#c33#36c', position() * 4 - 3, 4)};height:{round(. * 200 div $m)}px"/>
</xsl:template>
<xsl:template match="/report">
<html><head><title>Σύγκριση ημερών</title></head><body>
<h2>Σύγκριση ημερών</h2>
<p>Μήνας: <xsl:value-of select="header/smonth"/>&#160;<xsl:value-of select="header/year"/><br/>
Ώρα: <xsl:value-of select="header/timefrom"/> - <xsl:value-of select="header/timeto"/><br/>
Ημέρα: <xsl:value-of select="header/selectedday"/><br/>
Αργίες: <xsl:choose><xsl:when test="header/holidays = 'true'">Ναι</xsl:when><xsl:otherwise>Όχι</xsl:otherwise></xsl:choose><br/>
Χώροι: <xsl:for-each select="header/area"><xsl:value-of select="areaname"/><xsl:if test="position() != last()">, </xsl:if></xsl:for-each></p>
<h3>Μέσος όρος</h3>
<p><span style="background:#393">&#160;&#160;&#160;</span> Είσοδοι &#160;
<span style="background:#c33">&#160;&#160;&#160;</span> Έξοδοι &#160;
<span style="background:#36c">&#160;&#160;&#160;</span> Παραμένοντα</p>
<table cellspacing="3">
<tr valign="bottom" style="height:204px">
<xsl:for-each select="body/total/timerecord">
<td><xsl:apply-templates select="avgin|avgout|avgleft"/></td>
</xsl:for-each>
</tr>
<tr align="center"><xsl:for-each select="body/total"><td><xsl:value-of select="substring(time, 1, 2)"/></td></xsl:for-each></tr>
</table>
<table border="1" cellpadding="3">
<tr><th rowspan="2">Ώρα</th><th colspan="3">Σύνολο</th><th colspan="3">Μέσος όρος</th></tr>
<tr><th>Είσοδοι</th><th>Έξοδοι</th><th>Παραμένοντα</th><th>Είσοδοι</th><th>Έξοδοι</th><th>Παραμένοντα</th></tr>
<xsl:for-each select="body/total">
<tr align="right"><td><xsl:value-of select="time"/></td>
<xsl:for-each select="timerecord/*"><td><xsl:value-of select="."/></td></xsl:for-each></tr>
</xsl:for-each>
</table>
<h3>Ημέρες</h3>
<table border="1" cellpadding="3">
<tr><th>Ημερομηνία</th><th>Ώρα</th><th>Είσοδοι</th><th>Έξοδοι</th><th>Παραμένοντα</th></tr>
<xsl:for-each select="body/row">
<tr align="right"><td><xsl:value-of select="date"/></td><td><xsl:value-of select="time"/></td>
<td><xsl:value-of select="timerecord/in"/></td><td><xsl:value-of select="timerecord/out"/></td><td><xsl:value-of select="timerecord/left"/></td></tr>
</xsl:for-each>
</table>
</body></html>
</xsl:template>
</xsl:stylesheet>
