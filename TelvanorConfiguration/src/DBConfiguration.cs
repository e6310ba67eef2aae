/*
 * Keeps the database connection settings in a single process-wide instance, built by the static
 * field initializer, which loads the saved file on creation. Each parameter is written as a child
 * element of a DatabaseConfig root, with its key as the element name and its value's ToString as
 * the text. Each one is read back through SetParameter from the first DatabaseConfig element
 * found.
 */
#region

using System;
using System.Xml;

#endregion

namespace Telvanor.Configuration
{
    /// <summary>
    ///     Конфигурация для подключенияк общей БД.
    /// </summary>
    public class DBConfiguration : BaseConfiguration
    {
        private static readonly DBConfiguration _instance = new DBConfiguration();

        private DBConfiguration()
        {
            mainDocument = new XmlDocument();
            SetDefaultParametrs();
            LoadFromFile();
        }

        public static DBConfiguration Instance
        {
            get { return _instance; }
        }

        protected override XmlDocument PrepareConfiguration()
        {
            var xmlDoc = new XmlDocument();
            XmlNode xmlMainNode = xmlDoc.CreateNode(XmlNodeType.Element, "DatabaseConfig", string.Empty);
            foreach (var parametr in parameters)
            {
                XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, parametr.Key, string.Empty);
                // For example, a key Server with value db1 becomes <Server>db1</Server>, so keys
                // must be valid XML element names.
                node.InnerText = parametr.Value.ToString();
                xmlMainNode.AppendChild(node);
            }
            xmlDoc.AppendChild(xmlMainNode);

            return xmlDoc;
        }

        protected override void ParseConfiguration(XmlDocument xmlConfiguration)
        {
            XmlNodeList list = xmlConfiguration.GetElementsByTagName("DatabaseConfig");
            XmlNode node;
            XmlNode xmlNodeParams = list[0];
            if (xmlNodeParams != null)
            {
                foreach (XmlNode xmlNode in xmlNodeParams.ChildNodes)
                {
                    node = xmlNode;
                    SetParameter(node.Name, node.InnerText);
                }
            }
        }

        public override string GetDefaultFileName()
        {
            String root = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Resolves to DatabaseConfig.cfg in a TelvanorElectronics folder under the
            // machine-wide common application data directory.
            return root + "\\TelvanorElectronics\\DatabaseConfig.cfg";
        }

        protected override void SetDefaultParametrs()
        {
        }
    }
}
