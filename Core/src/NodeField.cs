using System.Collections.Generic;
using System.Xml;

namespace Core
{
    using System;
    using System.Collections.Generic;
    using tree;

    /// <summary>
    /// класс, содержащий информацию о списке узлов tree и потомках элементов списка
    /// </summary>
    public class NodeField
    {
        /// <summary>
        /// переменная класса, представляющая xml дерева узлов node
        /// </summary>
        private readonly XmlDocument doc;

        /// <summary>
        /// переменная класса, предоставляющая xml документ node
        /// </summary>
        private readonly XmlNode nodeXml;

        /// <summary>
        /// переменная класса, представляющая список объектов класса NodeField
        /// </summary>
        internal List<NodeField> Nodes;

        /// <summary>
        /// представляет словарь с информацией о список объектов CustomTreeNode
        /// </summary>
        public Dictionary<Guid, string> rootDatas;

        /// <summary>
        /// Builds this node's XML in its own document and recurses into each child. Recursion depth
        /// follows the tree depth, and every level copies all descendant entries into its own
        /// rootDatas.
        /// </summary>
        public NodeField(CustomTreeNode node)
        {
            doc = new XmlDocument();
            Nodes = new List<NodeField>();
            // Сохраняем конфигурацию дерева в список во всех классах
            rootDatas = new Dictionary<Guid, string>();
            Guid guid = node.Guid;
            rootDatas.Add(guid, node.Info.Save());
            nodeXml = node.Save(doc, guid);
            foreach (CustomTreeNode customTreeNode in node.Nodes)
            {
                NodeField value = new NodeField(customTreeNode);
                foreach (KeyValuePair<Guid, string> rootData in value.rootDatas)
                {
                    // Dictionary.Add throws on a repeated key, so every Guid in the subtree, the
                    // root's included, must be distinct.
                    rootDatas.Add(rootData.Key, rootData.Value);
                }

                Nodes.Add(value);
                // The child's XML belongs to the child's own document. It must be imported here
                // before AppendChild, which rejects nodes from another document.
                var import = doc.ImportNode(value.Structure, true);
                nodeXml.AppendChild(import);
            }
        }

        /// <summary>
        /// Метод, получающий xml документ структуры
        /// </summary>
        /// <value>
        /// возвращает xml элемента
        /// </value>
        public XmlNode Structure
        {
            get { return nodeXml; }
        }
    }
}
