namespace Engine.Commands.Export.HtmlExport
{
    using System.Collections.Generic;

    using Core.tree;

    /// <summary>
    /// Список устройств для экспорта в HTML: узлы, отобранные <see cref="FilterVisitor"/> при обходе дерева.
    /// </summary>
    public sealed class GetDevicesVisitor
    {
        /// <summary>
        /// Отобранные узлы в порядке обхода.
        /// </summary>
        private readonly List<CustomTreeNode> nodes = new List<CustomTreeNode>();

        /// <summary>
        /// Добавить устройство в список.
        /// </summary>
        /// <param name="node">Узел устройства.</param>
        public void AddNode(CustomTreeNode node)
        {
            // No duplicate check: a node added twice appears twice in the export.
            this.nodes.Add(node);
        }

        /// <summary>
        /// Отобранные устройства.
        /// </summary>
        public IEnumerable<CustomTreeNode> GetNodes()
        {
            // Returns the live list, not a copy. Nodes added later show up in an earlier result.
            return this.nodes;
        }
    }
}
