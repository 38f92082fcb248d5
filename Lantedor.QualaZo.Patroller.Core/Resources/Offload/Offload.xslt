<?xml version="1.0" encoding="utf-8"?>
<!-- Shows an offload file (Offload.xml) in a browser: one table per section (Hits, Reads,
     Positions, Activities), one row per entry with its attributes and child elements; an image
     file name is shown as the image (Images folder). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes" />

  <xsl:template match="/*">
    <html>
      <head>
        <title>Offload</title>
        <link rel="stylesheet" type="text/css" href="style.css" />
      </head>
      <body>
        <h1>Offload <xsl:value-of select="@PatrollerName" /> - <xsl:value-of select="@Timestamp" /> (UTC, <xsl:value-of select="@Timezone" />)</h1>
        <xsl:apply-templates select="*" mode="section" />
      </body>
    </html>
  </xsl:template>

  <xsl:template match="*" mode="section">
    <h2><xsl:value-of select="local-name()" /> (<xsl:value-of select="count(*)" />)</h2>
    <table>
      <xsl:for-each select="*">
        <tr>
          <xsl:for-each select="@*">
            <td><xsl:value-of select="local-name()" />: <xsl:value-of select="." /></td>
          </xsl:for-each>
          <xsl:for-each select="*">
            <td>
              <xsl:value-of select="local-name()" />:
              <xsl:choose>
                <xsl:when test="contains(local-name(), 'Image') and string-length(.) &gt; 0">
                  <img src="Images/{.}" alt="{.}" />
                </xsl:when>
                <xsl:otherwise><xsl:value-of select="." /></xsl:otherwise>
              </xsl:choose>
            </td>
          </xsl:for-each>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
