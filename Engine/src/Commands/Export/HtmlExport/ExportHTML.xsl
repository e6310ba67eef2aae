<?xml version="1.0" encoding="utf-8"?>
<!-- Экспорт списка устройств в HTML (HtmlExport.ExportCommand).
     Вход: DataTable "Addr_mem" (DataTable.WriteXml) - строки NodeAddress, NodeName, DeviceName, DeviceNID.
     Параметры: заголовки страницы и столбцов. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>

  <xsl:param name="title"/>
  <xsl:param name="address"/>
  <xsl:param name="deviceName"/>
  <xsl:param name="deviceNID"/>

  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="$title"/></title>
        <style type="text/css">
          body { font-family: Arial, sans-serif; font-size: 10pt; }
          table { border-collapse: collapse; }
          th, td { border: 1px solid #808080; padding: 2px 6px; text-align: left; }
          th { background-color: #E0E0E0; }
        </style>
      </head>
      <body>
        <h2><xsl:value-of select="$title"/></h2>
        <table>
          <tr>
            <th><xsl:value-of select="$address"/></th>
            <th><xsl:value-of select="$deviceName"/></th>
            <th><xsl:value-of select="$deviceNID"/></th>
          </tr>
          <xsl:apply-templates select="*/Addr_mem"/>
        </table>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="Addr_mem">
    <tr>
      <td><xsl:value-of select="NodeAddress"/></td>
      <td>
        <xsl:value-of select="NodeName"/>
        <xsl:if test="string(DeviceName) != ''">
          <xsl:text> «</xsl:text>
          <xsl:value-of select="DeviceName"/>
          <xsl:text>»</xsl:text>
        </xsl:if>
      </td>
      <td><xsl:value-of select="DeviceNID"/></td>
    </tr>
  </xsl:template>
</xsl:stylesheet>
