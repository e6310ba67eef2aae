using System;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Core.tree;

namespace Engine.Controls.Common
{
    /// <summary>
    /// Tree model whose nodes are found, attached and removed by GUID; nodes without IGuid are
    /// searched through but never match.
    /// </summary>
    public class CommonTreeModel : Aga.Controls.Tree.TreeModel, ICustomNodeTreeModel
    {
        public void Clear()
        {
            Nodes.Clear();
        }

        /// <summary>
        /// Depth-first search below startNode, checking each node before its subtree; startNode
        /// itself is never checked. The first match wins, so with duplicate GUIDs the earliest in
        /// that order is returned; null if none.
        /// </summary>
        private static Node FindNodeByGuidInner(Node startNode, Guid guid)
        {
            foreach (Node node in startNode.Nodes)
            {
                if (node is IGuid a && a.GetGuid() == guid) return node;
                var result = FindNodeByGuidInner(node, guid);
                if (result != null) return result;
            }
            return null;
        }

        /// <summary>
        /// Поиск ноды по GUID.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public Node FindNodeByGuid(Guid guid)
        {
            // Same order as FindNodeByGuidInner, starting from the top-level nodes.
            foreach (Node node in Nodes)
            {
                if (node is IGuid a && a.GetGuid() == guid) return node;
                var result = FindNodeByGuidInner(node, guid);
                if (result != null) return result;
            }
            return null;
        }

        /// <summary>
        /// Добавление ноды без привязки к конкретным сущностям. Просто для группирования нужных ссылок
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public IGuid Add(string text)
        {
            // Always goes to the top level with a fresh GUID; a plain GuidNode carries no sorting
            // weights.
            var node = new GuidNode(Guid.NewGuid()) { Text = text };
            Nodes.Add(node);
            return node;
        }

        /// <summary>
        /// Добавление ноды без привязки к конкретным сущностям. Просто для группирования нужных ссылок
        /// </summary>
        /// <param name="parentGuid"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        private IGuid Add(Node node, IGuid parentGuid)
        {
            // A null parent, or a parent GUID found nowhere in the tree, puts the node at the top
            // level instead of failing.
            if (parentGuid != null)
            {
                // The search starts at Root, so top-level nodes can be parents; Root itself never
                // matches.
                Node parentNode = FindNodeByGuidInner(Root, parentGuid.GetGuid());
                if (parentNode != null)
                {
                    parentNode.Nodes.Add(node);

                    return node as IGuid;
                }
            }

            Nodes.Add(node);

            return node as IGuid;
        }

        /// <summary>
        /// Добавление ноды без привязки к конкретным сущностям. Просто для группирования нужных ссылок
        /// </summary>
        /// <param name="text"></param>
        /// <param name="typeWeight">Вес типа (неважно какой вес)</param>
        /// <param name="itemWeight">Его вес</param>
        /// <param name="parentGuid"></param>
        /// <returns></returns>
        public IGuid Add(string text, int typeWeight, int itemWeight, IGuid parentGuid)
        {
            var node = new SortingNode(Guid.NewGuid(), typeWeight, itemWeight) { Text = text };
            return Add(node, parentGuid);
        }

        /// <summary>
        /// Добавление ноды без привязки к конкретным сущностям. Просто для группирования нужных ссылок
        /// </summary>
        /// <param name="text"></param>
        /// <param name="typeWeight">Вес типа (неважно какой вес)</param>
        /// <param name="itemWeight">Его вес</param>
        /// <param name="image"></param>
        /// <param name="parentGuid"></param>
        /// <returns></returns>
        public IGuid Add(string text, int typeWeight, int itemWeight, Image image)
        {
            // Root-level variant: passes a null parent.
            return Add(text, typeWeight, itemWeight, image, null);
        }

        public IGuid Add(string text, int typeWeight, int itemWeight, Image image, IGuid parentGuid)
        {
            var node = new SortingNode(Guid.NewGuid(), typeWeight, itemWeight) { Text = text, Image = image };
            return Add(node, parentGuid);
        }

        /// <summary>
        /// Добавление ноды без привязки к конкретным сущностям. Просто для группирования нужных ссылок
        /// </summary>
        /// <param name="nodeGuid"></param>
        /// <param name="text"></param>
        /// <param name="typeWeight">Вес типа (неважно какой вес)</param>
        /// <param name="itemWeight">Его вес</param>
        /// <param name="image"></param>
        /// <param name="parentGuid"></param>
        /// <returns></returns>
        public IGuid Add(Guid nodeGuid, string text, int typeWeight, int itemWeight, Image image, IGuid parentGuid)
        {
            // The caller supplies the GUID, so it may repeat one already in the tree; lookups and
            // removal then reach whichever comes first.
            var node = new SortingNode(nodeGuid, typeWeight, itemWeight) { Text = text, Image = image };
            return Add(node, parentGuid);
        }

        /// <summary>
        /// Добавление ноды с привязкой к узлу. 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="text"></param>
        /// <param name="parentGuid"></param>
        /// <returns>Узел, в который добавили</returns>
        public IGuid Add(CustomTreeNode node, string text, IGuid parentGuid)
        {
            // The data node is given the bound node's GUID, not a new one.
            var tableNode = new CommonDataNode(node.Guid, node) { Text = text };

            return Add(tableNode, parentGuid);
        }

        /// <summary>
        /// Добавление ноды с привязкой к узлу. 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="text"></param>
        /// <param name="image"></param>
        /// <param name="parentGuid"></param>
        /// <returns>Узел, в который добавили</returns>
        public IGuid Add(CustomTreeNode node, string text, Image image, IGuid parentGuid)
        {
            var tableNode = new CommonDataNode(node.Guid, node) { Text = text, Image = image };
            return Add(tableNode, parentGuid);
        }

        /// <summary>
        /// Removes only the first match in depth-first order, together with its subtree. It returns
        /// right after Remove, so enumeration never continues over the changed collection.
        /// </summary>
        private static bool RemoveInner(Node node, Guid guid)
        {
            foreach (Node item in node.Nodes)
            {
                if (item is IGuid a && a.GetGuid() == guid)
                {
                    node.Nodes.Remove(item);
                    return true;
                }
                var result = RemoveInner(item, guid);
                if (result) return true;
            }
            return false;
        }

        /// <summary>
        /// An absent GUID leaves the tree unchanged; a null argument throws.
        /// </summary>
        public void Remove(IGuid guid)
        {
            bool remove = RemoveInner(Root, guid.GetGuid());
        }

        public void Remove(Guid guid)
        {
            bool remove = RemoveInner(Root, guid);
        }
    }
}
