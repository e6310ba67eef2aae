<?xml version="1.0" encoding="utf-8"?>
<!-- Экспорт событий Management: XML набора Events (DataGridXmlExporter) в страницу HTML.
     Column: колонки в порядке показа (Name — имя элемента в Event, Caption — заголовок). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>

  <xsl:template match="/Events">
    <html>
      <head>
        <meta http-equiv="Content-Type" content="text/html; charset=utf-8"/>
        <title>События</title>
      </head>
      <body>
        <table border="1" cellspacing="0" cellpadding="3">
          <tr>
            <xsl:for-each select="Column">
              <th><xsl:value-of select="Caption"/></th>
            </xsl:for-each>
          </tr>
          <xsl:for-each select="Event">
            <xsl:variable name="event" select="."/>
            <tr>
              <xsl:for-each select="/Events/Column">
                <xsl:variable name="name" select="Name"/>
                <td><xsl:value-of select="$event/*[local-name() = $name]"/></td>
              </xsl:for-each>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
