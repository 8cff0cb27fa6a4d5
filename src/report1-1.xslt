<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
<xsl:output method="html" encoding="UTF-8"/>
<xsl:template match="/report">
<html><head><title>Είσοδοι οχημάτων</title></head><body>
<h2>Είσοδοι οχημάτων</h2>
<p>Από: <xsl:value-of select="header/datefrom"/>&#160;<xsl:value-of select="header/timefrom"/>
&#160; Έως: <xsl:value-of select="header/dateto"/>&#160;<xsl:value-of select="header/timeto"/></p>
<table border="1" cellpadding="4">
<tr><th>Χώρος</th><th>Είσοδοι</th></tr>
<xsl:for-each select="body/row">
<tr><td><xsl:value-of select="area"/></td><td align="right"><xsl:value-of select="count"/></td></tr>
</xsl:for-each>
<tr><th>Σύνολο</th><th align="right"><xsl:value-of select="footer/total"/></th></tr>
</table>
</body></html>
</xsl:template>
</xsl:stylesheet>
