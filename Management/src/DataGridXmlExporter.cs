/*
 * Turns a DataGridView's contents into an XSLT-transformed stream. The stylesheet path comes from
 * configuration and is loaded first. The grid is then converted by ConvertDataView, written as XML
 * into memory and transformed. Any failure in either stage is logged and returns null.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Localization;
using System.Xml.Xsl;
using System.Xml;

internal static partial class DataGridXmlExporter
{
    private static readonly Core.Logger.Logger _logger = Engine.ApplicationManager.Instance.GetLogger();

    public static Stream GenerateXmlByDataView(DataGridView dataGridView)
    {
        var xslt = new XslCompiledTransform();
        var xsltPath = string.Empty;

        try
        {
            xsltPath = Telvanor.Configuration.Configuration.Instance.GetParameter(Strings.XsltPathConst);
            xslt.Load(xsltPath);
        }
        catch (Exception)
        {
            // xsltPath is still empty here if GetParameter itself threw.
            _logger.Error(LocString.KeyToString(Strings.ReadXsltError), true, xsltPath ?? string.Empty);
            return null;
        }

        try
        {
            using (var stream = new MemoryStream())
            {
                var dt = ConvertDataView(dataGridView);
                dt.WriteXml(stream);
                // Rewinds so the XmlReader reads the XML just written, not the end of the stream.
                stream.Position = 0;
                stream.Flush();
                using (XmlReader xr = XmlReader.Create(stream))
                {
                    // This stream is created outside the using blocks, so it outlives their
                    // disposal and the caller owns it.
                    var outputStream = new MemoryStream();
                    xslt.Transform(xr, null, outputStream);
                    return outputStream;

                }
            }
        }
        catch (Exception)
        {
            _logger.Error(LocString.KeyToString(Strings.PrepareExportDataError), true);
        }

        return null;
    }
}
