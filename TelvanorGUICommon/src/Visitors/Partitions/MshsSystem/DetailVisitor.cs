/*
 * Builds the expanded connection tree for this device type. Root, system and segment nodes are
 * handed to SkipNode, and segment-control nodes are added. A Bshes8 partition is added only when
 * it has related elements below it. Those elements are resolved to tree nodes through the
 * controller, and trail and relay-output children are then visited with the new partition entry as
 * their context, so they attach beneath it.
 */
namespace Telvanor.GUI.Common.Visitors.Partitions.MshsSystem
{
    using System.Linq;

    using Telvanor.GUI.Common.TreeEnvironment;

    using Core.tree;

    using Engine;
    using Engine.Controls.Common;

    /// <summary>
    /// Класс, предназначенный для расширенного вывода подключения элементов схемы/шкафа и оборудования верха для устройства типа МШС
    /// </summary>
    public sealed class DetailVisitor : CommonControlVisitor
    {
        public DetailVisitor(CommonTreeModel treeModel, NodesList nodes, DataController control, TreeHolder holder)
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
            // With no context, the segment-control node is added without the SystemTreeNode type
            // list.
            if (context == null)
            {
                this.AddNewNode(context, node);
                return;
            }

            this.AddNewNode(context, node, new[] { typeof(SystemTreeNode) });
        }

        public override void Visit(TreeEntity context, Bshes8PartitionTreeNode node)
        {
            // A null result and an empty result both skip the partition, so none of its children
            // appear either.
            var downNodes = ((CustomTreeNode)node).Info.GetRelatedElementsDown();
            if (downNodes == null || !downNodes.Any())
            {
                return;
            }

            // The entity returned here becomes the context for every child visited below.
            var parent = this.AddNewNode(context, node);
            // Each related element is mapped through controller.GetNode. A result that is neither
            // a trail nor a relay output, including null, matches no branch and is dropped.
            foreach (var child in downNodes.Select(e => this.controller.GetNode(this, e)))
            {
                if (child is Bshes8TrailTreeNode)
                {
                    this.Visit(parent, (Bshes8TrailTreeNode)child);
                }
                else if (child is RelayOutputNode)
                {
                    this.Visit(parent, (RelayOutputNode)child);
                }
            }
        }

        public override void Visit(TreeEntity context, Bshes8TrailTreeNode node)
        {
            // Trail and relay-output nodes both pass the partition type to AddNewNode.
            this.AddNewNode(context, node, new[] { typeof(Bshes8PartitionTreeNode) });
        }

        public override void Visit(TreeEntity context, RelayOutputNode node)
        {
            this.AddNewNode(context, node, new[] { typeof(Bshes8PartitionTreeNode) });
        }


        #endregion

    }
}
