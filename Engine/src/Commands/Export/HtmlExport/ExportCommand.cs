/*
 * Exports the device list of the whole model to an HTML file. A visitor collects device nodes from
 * the root, and they are sorted and written as rows of a DataTable. The table is serialized to XML
 * in memory and transformed by an XSLT stylesheet embedded in the assembly, with localized column
 * captions passed as stylesheet parameters. The selected nodes and parameters are not used.
 * Failures in each stage are wrapped in BuildTreeException, LoadXSLTSchema or
 * HTMLTransformException.
 */
namespace Engine.Commands.Export.HtmlExport
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml;
    using System.Xml.Xsl;

    using Core;
    using Core.Commands;
    using Core.Commands.Params;
    using Core.Common;
    using Core.DeviceTypes;
    using Core.Logger;
    using Core.tree;
    using Core.tree.Utils;

    using DataManager;

    using Engine.Utils;

    using Localization;

    /// <summary>
    /// НКомманда экспорта списка устройств в HTML формат.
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
            // The data model is fetched once at construction and used on every ProcessCommand
            // call.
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
            DataTable dt;

            try
            {
                var root = this.dataModel.GetRootNode();
                var visitor = new GetDevicesVisitor();
                var filter = new FilterVisitor(visitor);
                // GetDevicesVisitor gathers nodes during the walk from the root, with
                // FilterVisitor passed alongside it as the filter.
                root.AcceptVisitor(visitor, filter);

                // Each row array below is filled by index, so the column order is fixed: 0
                // address, 1 key, 2 name, 3 NID.
                dt = new DataTable("Addr_mem");
                dt.Columns.Add("NodeAddress");
                dt.Columns.Add("NodeName");
                dt.Columns.Add("DeviceName");
                dt.Columns.Add("DeviceNID");

                var nodes = visitor.GetNodes();

                try
                {
                    // The sort key is segment number times 100 plus device number, so segment 3
                    // device 7 gives 307. ToArray forces the sort inside the try, so a failure is
                    // logged and the list is exported in its original order.
                    nodes = nodes.OrderBy(x => (x.Segment.Info.Number * 100) + x.Info.Number).ToArray();
                }
                catch (Exception ex)
                {
                    LoggerSingleton.Instance.Logger.Error("Can't sort devices for exporting", ex);
                }

                foreach (var item in nodes)
                {
                    var row = new object[dt.Columns.Count];
                    row[0] = item.CustomAddres;
                    row[1] = item.CustomKey;
                    row[2] = item.CustomName;
                    // The NID column is empty when the node info is not DeviceCustomInfo or has no
                    // address.
                    row[3] = item.Info is DeviceCustomInfo && ((DeviceCustomInfo)item.Info).Addres != null ? Arrays.ArrayToString(((DeviceCustomInfo)item.Info).Addres.GetNID()) : string.Empty;
                    dt.Rows.Add(row);
                }
            }
            catch (Exception e)
            {
                // Any failure while gathering or tabulating devices is wrapped here, before any
                // file is written.
                throw new BuildTreeException(e);
            }
            {
                XslCompiledTransform xslt;

                Stream xsl;
                try
                {
                    xslt = new XslCompiledTransform();
                    // A missing resource stream becomes FileNotFoundException, which is then
                    // wrapped as LoadXSLTSchema like any other loading error.
                    xsl = Assembly.GetExecutingAssembly().GetManifestResourceStream("Engine.Commands.Export.HTMLExport.ExportHTML.xsl");
                    if (xsl == null)
                    {
                        throw new FileNotFoundException("Engine.Commands.Export.HTMLExport.ExportHTML.xsl");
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
                        // The stream is rewound after WriteXml so the XmlReader reads the table
                        // from its start.
                        ms.Position = 0;
                        ms.Flush();
                        using (var xr = XmlReader.Create(ms))
                        {
                            var xslarg = new XsltArgumentList();
                            xslarg.AddParam("title", string.Empty, LocString.KeyToString("ExportHTML.Title"));
                            xslarg.AddParam("address", string.Empty, LocString.KeyToString("ExportHTML.Address"));
                            xslarg.AddParam("deviceName", string.Empty, LocString.KeyToString("ExportHTML.DeviceName"));
                            xslarg.AddParam("deviceNID", string.Empty, LocString.KeyToString("ExportHTML.NID"));
                            // FileMode.Create replaces an existing file of the same name.
                            var fs = new FileStream(this.fileName, FileMode.Create);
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
