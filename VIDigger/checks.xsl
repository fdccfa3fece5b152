<?xml version="1.0" encoding="utf-8"?>
<!-- The report: the checks of Checks.xml whose include became "true", by group. Filled-in values
     were escaped into the text, so they are written out unescaped. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" />
  <xsl:param name="esxhostname" />
  <xsl:template match="/">
    <html>
      <head><title>VIDigger report: <xsl:value-of select="$esxhostname" /></title></head>
      <body>
        <h1>VIDigger report: <xsl:value-of select="$esxhostname" /></h1>
        <xsl:if test="not(/*/*/check[@include='true'])"><p>No findings.</p></xsl:if>
        <xsl:for-each select="/*/group[check/@include='true']">
          <h2><xsl:value-of select="@name" /></h2>
          <xsl:for-each select="check[@include='true']">
            <div class="check" id="{normalize-space(id)}">
              <h3><xsl:value-of select="normalize-space(id)" /></h3>
              <p><xsl:value-of select="description" disable-output-escaping="yes" /></p>
              <p><b>Affected: </b><xsl:value-of select="affected" disable-output-escaping="yes" /></p>
              <p><b>Recommendation: </b><xsl:value-of select="recommendation" disable-output-escaping="yes" /></p>
            </div>
          </xsl:for-each>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
