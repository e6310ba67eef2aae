/*
 * Builds an in-memory XML document with one root element that carries the id given to the
 * constructor. AddNode appends a flat list of elements under that root. Each element gets
 * attributes for its address, an optional parent, its type, its icon and optional text, plus child
 * elements from key/value pairs. Nesting is expressed only through the parent attribute, never
 * through element structure. AddAttributeForNode decorates returned nodes, and SaveToFile writes
 * the whole document out.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Commands.Reports
{
    internal sealed class IdGenerator
    {
        // Fields
        private readonly XmlDocument _doc;
        private readonly XmlNode _treeNode;

        // Methods
        public IdGenerator(int currId)
        {
            _doc = new XmlDocument();
            XmlNode rootNode = _doc.CreateNode(XmlNodeType.Element, StringTable.Get(1571049258), string.Empty);
            // AppendChild returns the appended node, so _treeNode is the root element itself and
            // every later node hangs directly off it.
            _treeNode = _doc.AppendChild(rootNode);
            XmlAttribute idAttribute = _doc.CreateAttribute(StringTable.Get(1571049275));
            idAttribute.InnerText = currId.ToString();
            if (_treeNode.Attributes != null)
            {
                _treeNode.Attributes.Append(idAttribute);
            }
        }

        public XmlNode AddNode(Guid adr, Guid parent, string type, string icon, string text, IEnumerable<KeyValuePair<string, string>> keyValues)
        {
            XmlNode node = _doc.CreateNode(XmlNodeType.Element, StringTable.Get(1571049229), string.Empty);
            // Nodes are attached to the root in call order, even when a parent Guid is given.
            _treeNode.AppendChild(node);

            XmlAttribute adrAttribute = _doc.CreateAttribute(StringTable.Get(1571049247));
            adrAttribute.InnerText = adr.ToString();
            node.Attributes.Append(adrAttribute);

            // Guid.Empty means no parent, so top-level entries carry no parent attribute at all.
            if (parent != Guid.Empty)
            {
                XmlAttribute parentAttribute = _doc.CreateAttribute(StringTable.Get(1571049238));
                parentAttribute.InnerText = parent.ToString();
                node.Attributes.Append(parentAttribute);
            }

            XmlAttribute typeAttribute = _doc.CreateAttribute(StringTable.Get(1571049191));
            typeAttribute.InnerText = type;
            node.Attributes.Append(typeAttribute);

            XmlAttribute iconAttribute = _doc.CreateAttribute(StringTable.Get(1571049208));
            iconAttribute.InnerText = icon;
            node.Attributes.Append(iconAttribute);

            // Null or empty text omits the attribute entirely rather than writing an empty value.
            if (!string.IsNullOrEmpty(text))
            {
                XmlAttribute textAttribute = _doc.CreateAttribute(StringTable.Get(1571049162));
                textAttribute.InnerText = text;
                node.Attributes.Append(textAttribute);
            }

            if (keyValues != null)
            {
                foreach (KeyValuePair<string, string> keyValue in keyValues)
                {
                    // Each pair becomes a child element named by its key, with its value as text,
                    // in enumeration order.
                    XmlNode valueNode = _doc.CreateNode(XmlNodeType.Element, keyValue.Key, string.Empty);
                    valueNode.InnerText = keyValue.Value;
                    node.AppendChild(valueNode);
                }
            }
            return node;
        }

        public void AddAttributeForNode(XmlNode node, string name, string value)
        {
            // Appending an attribute whose name is already present replaces the existing one
            // rather than duplicating it.
            XmlAttribute attribute = _doc.CreateAttribute(name);
            attribute.InnerText = value;
            node.Attributes.Append(attribute);
        }

        public void SaveToFile(string fileName)
        {
            // Writes the full document, including every node added so far.
            _doc.Save(fileName);
        }
    }
}
