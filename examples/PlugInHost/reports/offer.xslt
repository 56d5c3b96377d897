<?xml version="1.0" encoding="utf-8"?>
<!-- A report (ReportName offer.xslt): an offer into iText XML; the parameter Company comes from the report's
     parameters (name=value on the command line). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:param name="Company" select="'update'"/>
  <xsl:template match="/offer">
    <itext title="Angebot {@no}">
      <footer><text x="0" y="-20" size="8">Seite</text><pageno x="30" y="-20" size="8"/></footer>
      <paragraph size="16">Angebot <xsl:value-of select="@no"/> von <xsl:value-of select="$Company"/></paragraph>
      <paragraph>An: <xsl:value-of select="customer"/></paragraph>
      <xsl:for-each select="item">
        <paragraph><xsl:value-of select="@qty"/> x <xsl:value-of select="."/></paragraph>
      </xsl:for-each>
    </itext>
  </xsl:template>
</xsl:stylesheet>
