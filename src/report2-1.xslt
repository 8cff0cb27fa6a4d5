<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
<xsl:output method="html" encoding="UTF-8"/>
<xsl:template match="/report">
<html><head><title>Ωριαία κατανομή</title></head><body>
<h2>Ωριαία κατανομή</h2>
<p>Ημερομηνία: <xsl:value-of select="header/date"/></p>
<table border="1" cellpadding="3">
<tr><th rowspan="2">Ώρα</th>
<xsl:for-each select="body/row[1]/timerecord"><th colspan="3"><xsl:value-of select="area"/></th></xsl:for-each>
</tr>
<tr><xsl:for-each select="body/row[1]/timerecord"><th>Είσοδοι</th><th>Έξοδοι</th><th>Παραμένοντα</th></xsl:for-each></tr>
<xsl:for-each select="body/row">
<tr><td nowrap="nowrap"><xsl:value-of select="time"/></td>
<xsl:for-each select="timerecord">
<td align="right"><xsl:value-of select="in"/></td><td align="right"><xsl:value-of select="out"/></td><td align="right"><xsl:value-of select="left"/></td>
</xsl:for-each>
</tr>
</xsl:for-each>
<tr><th>Σύνολο</th>
<xsl:for-each select="body/row[1]/timerecord">
<xsl:variable name="recs" select="/report/body/row/timerecord[areaid = current()/areaid]"/>
<th align="right"><xsl:value-of select="sum($recs/in)"/></th><th align="right"><xsl:value-of select="sum($recs/out)"/></th><th/>
</xsl:for-each>
</tr>
</table>
</body></html>
</xsl:template>
</xsl:stylesheet>
