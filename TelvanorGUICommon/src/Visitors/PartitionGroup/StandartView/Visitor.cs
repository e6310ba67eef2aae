/*
 * Builds the tree for the partition-groups view mode, starting at the root and working down. The
 * root itself is skipped, the system node is added, and each global partition group is added with
 * the partitions of its linked groups below it. Partition nodes are placed only under a global
 * partition group context.
 */
using System.Collections.Generic;
using System.Linq;
using Telvanor.GUI.Common.TreeEnvironment;
using Core.tree;
using Engine;
using Engine.Controls.Common;

namespace Telvanor.GUI.Common.Visitors.PartitionGroup.StandartView
{
    public class Visitor : CommonControlVisitor
    {
        public Visitor(CommonTreeModel treeModel, NodesList nodes, DataController control, TreeHolder holder)
            : base(treeModel, nodes, control, holder)
        {
            // Tags the nodes this visitor builds with the partition-groups view mode.
            viewMode = (int)Consts.ViewModes.PartitionGroupsConfig;
        }

        /// <summary>
        /// Точка входа построения дерева
        /// </summary>
        public override void Visit(TreeEntity context, RootTreeNode node)
        {
            SkipNode(context, node);
        }

        /// <summary>
        /// Уровень системы
        /// </summary>
        public override void Visit(TreeEntity context, SystemTreeNode node)
        {
            AddNewNode(context, node);
        }

        public override void Visit(TreeEntity context, GlobalPartitionGroupTreeNode node)
        {
            // The node returned here becomes the context for the partitions visited below.
            var treeNode = AddNewNode(context, node, false);
            bool isChanged = false;
            var lonPartition = new List<LonPartitionGroupTreeNode>();
            // Resolves each linked-down Guid; a cast to LonPartitionGroupTreeNode throws
            // InvalidCastException if a resolved node has another type.
            foreach (var peredacha in node.Info.GetRelatedElementsDown()) 
            {
                var lonDevice = this.controller.GetNode(this, peredacha);
                if (null == lonDevice)
                {
                    isChanged = true;
                }
                else
                {
                    lonPartition.Add((LonPartitionGroupTreeNode)lonDevice);
                }
            }

            // If even one linked Guid no longer resolves, the whole PartitionGroupInfo is cleared,
            // yet the groups that did resolve are still shown below.
            if (isChanged)
            {
                node.PartitionGroupInfo.Clear();
            }

            // Flattens the linked-down Guids of every resolved group and visits each node found,
            // with treeNode as context; unresolved Guids are skipped.
            foreach (var me in lonPartition.SelectMany(lon => lon.Info.GetRelatedElementsDown()))
            {
                var customTreeNode = this.controller.GetNode(this, me);
                if (customTreeNode != null)
                    customTreeNode.AcceptVisitor(treeNode, this);
            }
        }

        public override void Visit(TreeEntity context, LonPartitionTreeNode node)
        {
            if (context == null)
                return;
            // Keeps partitions out of the tree unless their parent context wraps a global
            // partition group.
            if (context.CustomNode is GlobalPartitionGroupTreeNode)
                AddNewNode(context, node);
        }
    }
}
