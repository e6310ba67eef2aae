using System;
using System.Collections.Generic;
using System.Xml;

namespace Engine
{
    /// <summary>
    /// Собирает конфигурацию для сервера в XML: узел на элемент дерева, вложенный в узел родителя.
    /// </summary>
    public class XmlConfigAdder
    {
        /// <summary>
        /// Each node's attributes become child elements named by the key, not XML attributes.
        /// CreateElement throws if a key is not a valid XML name.
        /// </summary>
        public const string PK = "pk";
        public const string SC_CRC = "sc_crc";
        public const string ADDRES = "addres";
        public const string TRUE = "true";

        private readonly XmlDocument document = new XmlDocument();
        private readonly Dictionary<Guid, XmlNode> nodes = new Dictionary<Guid, XmlNode>();

        public XmlConfigAdder()
        {
            document.AppendChild(document.CreateElement("configuration"));
        }

        /// <summary>Добавить элемент под элемент родителя (под корень, если родителя нет).</summary>
        public XmlNode AddNode(Guid guid, Guid parentGuid, string type, string addres, string name,
            IEnumerable<KeyValuePair<string, string>> attributes)
        {
            XmlNode parent;
            // An unknown parentGuid, including Guid.Empty, places the node under the root. A
            // parent must be added before its children for them to nest.
            if (!nodes.TryGetValue(parentGuid, out parent))
                parent = document.DocumentElement;
            XmlElement element = document.CreateElement("node");
            element.SetAttribute("guid", guid.ToString());
            element.SetAttribute("type", type);
            element.SetAttribute("addr", addres ?? string.Empty);
            element.SetAttribute("name", name ?? string.Empty);
            if (attributes != null)
                foreach (KeyValuePair<string, string> attribute in attributes)
                {
                    XmlElement child = document.CreateElement(attribute.Key);
                    child.InnerText = attribute.Value;
                    element.AppendChild(child);
                }
            parent.AppendChild(element);
            // Adding the same guid again repoints the lookup to the new element. The earlier
            // element stays in the document.
            nodes[guid] = element;
            return element;
        }

        /// <summary>
        /// The node must be an XmlElement, such as one returned by AddNode. Any other node kind
        /// throws InvalidCastException.
        /// </summary>
        public void AddAttributeForNode(XmlNode node, string name, string value)
        {
            ((XmlElement)node).SetAttribute(name, value);
        }
    }
}
