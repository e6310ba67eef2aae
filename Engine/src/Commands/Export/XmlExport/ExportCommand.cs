/*
 * Exports the model's devices to an XML file and writes a companion HTML page listing the
 * exportable device types. SaveDevicesVisitor walks the tree from the root and saves the devices
 * to the chosen file. Then a DataTable of device type keys and names is built from DevFactory,
 * serialized to XML in memory and transformed with an embedded XSLT. Each stage wraps its errors
 * in BuildTreeException, LoadXSLTSchema or HTMLTransformException.
 */
namespace Engine.Commands.Export.XmlExport
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Reflection;
    using System.Xml;
    using System.Xml.Xsl;

    using Core;
    using Core.Commands;
    using Core.Commands.Params;
    using Core.Common;
    using Core.DeviceTypes;
    using Core.tree;
    using Core.tree.TreeBuilders;

    using DataManager;

    using Localization;

    /// <summary>
    /// НКомманда экспорта списка устройств в XML формат.
    /// </summary>
    public sealed class ExportCommand : BaseCommand
    {
        /// <summary>
        /// Имя файла.
        /// </summary>
        private readonly string fileName;

        /// <summary>
        /// Менеджер данных модели.
        /// </summary>
        private readonly IDataModel dataModel;

        /// <summary>
        /// Creates exemplar of commant.
        /// </summary>
        /// <param name="fileName">Export file name.</param>
        public ExportCommand(string fileName)
        {
            this.fileName = fileName;
            this.dataModel = ApplicationManager.Instance.GetDataModel();
        }

        /// <summary>
        /// Возвращает ключ иконки.
        /// </summary>
        /// <returns> Icon key.</returns>
        public override string GetIconKey()
        {
            return null;
        }

        /// <summary>
        /// Class-specific command process.
        /// </summary>
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            var root = this.dataModel.GetRootNode();
            var visitor = new SaveDevicesVisitor(ExportDevicesType.Normal);
            var filter = new SaveFilterVisitor(visitor);

            try
            {
                root.AcceptVisitor(visitor, filter);
                // The device XML is saved before the type table is built, so the export file
                // already exists if a later stage fails.
                visitor.SaveToFile(this.fileName);
            }
            catch (Exception e)
            {
                throw new BuildTreeException(e);
            }

            DataTable dt;

            try
            {
                dt = new DataTable("Devices");
                dt.Columns.Add("ExportKey");
                dt.Columns.Add("DeviceType");

                // Each registered custom info type is looked up and kept only if its group is none
                // of the three marker groups and its Type is non-zero.
                foreach (var infoType in DevFactory.Instance.GetCustomInfos())
                {
                    var description = DevFactory.Instance.GetDevicesCollection().GetDeviceDescription(infoType.Key);
                    if (description.Group != "@virtual@" && description.Group != "@isync@" && description.Group != "@datamodel@" && description.Type != 0)
                    {
                        // In a Fake model the type with ExportedKey 102 is left out; in any other
                        // model type it is listed.
                        if (this.dataModel.GetModelType() != BuilderTypeEnum.Fake || description.ExportedKey != 102)
                        {
                            var row = new object[dt.Columns.Count];
                            row[0] = description.ExportedKey;
                            // The type column joins name and description, so name A and
                            // description B give "A: B".
                            row[1] = string.Format("{0}: {1}", description.Name, description.Description);
                            dt.Rows.Add(row);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new BuildTreeException(e);
            }

            XslCompiledTransform xslt;

            Stream xsl;
            try
            {
                xslt = new XslCompiledTransform();
                xsl = Assembly.GetExecutingAssembly().GetManifestResourceStream("Engine.Commands.Export.XMLExport.ExportHTML.xsl");
                if (xsl == null)
                {
                    throw new FileNotFoundException("Engine.Commands.Export.XMLExport.ExportHTML.xsl");
                }
            }
            catch (Exception e)
            {
                throw new LoadXSLTSchema(e);
            }

            try
            {
                xslt.Load(XmlReader.Create(xsl));
                using (var ms = new MemoryStream())
                {
                    dt.WriteXml(ms);
                    // The stream is rewound after WriteXml so the XmlReader reads the table from
                    // its start.
                    ms.Position = 0;
                    ms.Flush();
                    using (var xr = XmlReader.Create(ms))
                    {
                        var xslarg = new XsltArgumentList();
                        xslarg.AddParam("exportKey", string.Empty, LocString.KeyToString("ExportHTML.ExportedKeys"));
                        xslarg.AddParam("deviceType", string.Empty, LocString.KeyToString("ExportHTML.DeviceTypes"));
                        var info = new FileInfo(this.fileName);
                        // The HTML goes beside the export file and is named from its base name
                        // plus "_info.html", so "devices.xml" gives "devices_info.html" in the
                        // same folder.
                        var htmlFileName = Path.Combine(info.Directory.FullName,
                                          string.Format("{0}_info.html", Path.GetFileNameWithoutExtension(this.fileName)));
                        // FileMode.Create replaces an existing page of the same name.
                        var fs = new FileStream(htmlFileName, FileMode.Create);
                        xslt.Transform(xr, xslarg, fs);
                        fs.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new HTMLTransformException(ex);
            }
        }

        /// <summary>
        /// Returns command specific parameters.
        /// </summary>
        /// <returns></returns>
        public override BaseParams GetParametrs()
        {
            return new BaseParams();
        }
    }
}
