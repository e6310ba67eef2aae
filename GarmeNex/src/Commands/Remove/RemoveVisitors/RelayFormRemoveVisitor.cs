using System.Linq;
using Core.tree;

namespace GarmeNex.Commands.Remove.RemoveVisitors
{
    /// <summary>
    /// Удаление на форме выходов: выход отвязывается от своей группы, группа удаляется вместе со связями
    /// </summary>
    internal sealed class RelayFormRemoveVisitor : Engine.Commands.RemoveVisitor
    {
        public RelayFormRemoveVisitor(Engine.DataController controller, bool silentMode)
            : base(controller, silentMode)
        {
        }

        public override void Visit(CustomTreeNode context, RelayGroupTreeNode node)
        {
            // Snapshot with ToList, because visiting each relay unlinks it from node.Nodes.
            foreach (var relay in node.Nodes.OfType<RelayOutputNode>().ToList())
                relay.AcceptVisitor(node, this);
            RemoveFromModel(node);
        }

        public override void Visit(CustomTreeNode context, RelayOutputNode node)
        {
            // The relay is only unlinked from the group and stays in the model. Outside an
            // OutputGroupTreeNode context, nothing happens.
            var group = context as OutputGroupTreeNode;
            if (group != null)
                RemoveLink(group, node);
        }

        protected override int GetViewMode()
        {
            return (int)Core.Common.NodeType.OutputGroupTreeNode;
        }
    }
}
