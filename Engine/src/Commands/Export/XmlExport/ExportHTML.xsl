<?xml version="1.0" encoding="utf-8"?>
<!-- Расшифровка экспортных ключей к XML-экспорту устройств (XmlExport.ExportCommand, файл "имя_info.html").
     Вход: DataTable "Devices" (DataTable.WriteXml) - строки ExportKey, DeviceType.
     Параметры: заголовки столбцов. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>

  <xsl:param name="exportKey"/>
  <xsl:param name="deviceType"/>

  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="$exportKey"/> - <xsl:value-of select="$deviceType"/></title>
        <style type="text/css">
          body { font-family: Arial, sans-serif; font-size: 10pt; }
          table { border-collapse: collapse; }
          th, td { border: 1px solid #808080; padding: 2px 6px; text-align: left; }
          th { background-color: #E0E0E0; }
        </style>
      </head>
      <body>
        <table>
          <tr>
            <th><xsl:value-of select="$exportKey"/></th>
            <th><xsl:value-of select="$deviceType"/></th>
          </tr>
          <xsl:apply-templates select="*/Devices"/>
        </table>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="Devices">
    <tr>
      <td><xsl:value-of select="ExportKey"/></td>
      <td><xsl:value-of select="DeviceType"/></td>
    </tr>
  </xsl:template>
</xsl:stylesheet>
