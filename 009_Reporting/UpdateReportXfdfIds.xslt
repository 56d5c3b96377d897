<?xml version="1.0" encoding="utf-8"?>
<!--
  The XFDF transformation of the PDF reporting plug-in (TransformationType Xfdf): the report's XML comes in as
  XFDF (xfdf/fields/field[@name]/value, fields nested for dotted names, with or without the XFDF namespace), and
  the plug-in fills the form fields of the PDF template that ReportName names from the fields of what this
  transformation gives back, which must begin with its root element. This plainest form hands the XFDF's root
  element on as it comes: field names, values, f and ids.
  The report's parameters come in as XSLT parameters; XfdfTransformationFile names another transformation.
-->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes"/>
  <xsl:template match="/">
    <xsl:apply-templates select="*"/>
  </xsl:template>
  <xsl:template match="@*|node()">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()"/>
    </xsl:copy>
  </xsl:template>
</xsl:stylesheet>
