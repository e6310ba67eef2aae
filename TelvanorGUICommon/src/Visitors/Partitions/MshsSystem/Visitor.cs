/*
 * Builds the basic connection tree for this device type. It handles root, system, segment and
 * segment-control nodes the same way as DetailVisitor. A Bshes8 partition appears only when it has
 * downward related elements, but those elements are neither resolved nor visited, so the partition
 * is shown without children.
 */
namespace Telvanor.GUI.Common.Visitors.Partitions.MshsSystem
{
    using System.Linq;

    using Telvanor.GUI.Common.TreeEnvironment;

    using Core.tree;

    using Engine;
    using Engine.Controls.Common;

    /// <summary>
    /// Класс, предназначенный для вывода подключения элементов схемы/шкафа и оборудования верха устройства типа МШС
    /// </summary>
    public sealed class Visitor : CommonControlVisitor
    {
        public Visitor(CommonTreeModel treeModel, NodesList nodes, DataController control, TreeHolder holder)
            : base(treeModel, nodes, control, holder)
        {
            viewMode = 2;
        }

        #region CommonVisitor implementation
        public override void Visit(TreeEntity context, RootTreeNode node)
        {
            this.SkipNode(context, node);
        }

        public override void Visit(TreeEntity context, SystemTreeNode node)
        {
            this.SkipNode(context, node);
        }

        public override void Visit(TreeEntity context, SegmentTreeNode node)
        {
            this.SkipNode(context, node);
        }

        public override void Visit(TreeEntity context, SegmentControlTreeNode node)
        {
            // A null context means there is no parent entry, so the node is added without the
            // SystemTreeNode type list.
            if (context == null)
            {
                this.AddNewNode(context, node);
                return;
            }

            this.AddNewNode(context, node, new[] { typeof(SystemTreeNode) });
        }

        public override void Visit(TreeEntity context, Bshes8PartitionTreeNode node)
        {
            // Unlike DetailVisitor, this only tests whether any related element exists and adds
            // the partition alone, without descending into its elements.
            if (node.Info.GetRelatedElementsDown().Any())
            {
                this.AddNewNode(context, node);
            }
        }
        #endregion

    }
}
