/*
 * Builds the partitions view of the system tree. The base visitor calls the Visit overload that
 * matches each node's type, and each overload either adds the node, passes it to SkipNode, or does
 * nothing so the node is left out. Root and system nodes go to SkipNode. Segment, router and BR3
 * partition nodes are always added. Other partition kinds are added only when a sibling refers to
 * their number or when they have related elements below them. The view title comes from a
 * localization key.
 */
using System.Linq;
using Telvanor.GUI.Common.TreeEnvironment;
using Core.tree;
using System.Windows.Forms;
using Engine.Controls.Common;
using Core;
using Core.DeviceTypes;
using Localization;

namespace Telvanor.GUI.Common.Visitors.SystemTree.PartitionsTab
{
    class StrelecPartitionVisitor : CommonControlVisitor
    {
        public StrelecPartitionVisitor(CommonTreeModel treeModel, NodesList selectedNode, Engine.DataController dataController, TreeHolder treeHolder)
            : base(treeModel, selectedNode, dataController, treeHolder)
        {
            // Tags this visitor with the partitions detail view mode.
            viewMode = (int)Consts.ViewModes.PartitionsDetail;
        }

        public override void Visit(TreeEntity entity, Bshes8PartitionTreeNode node)
        {
            // A Bshes8 partition is added only when a sibling trail node under the same parent
            // reports a local partition equal to its number. For example, partition 3 with a trail
            // on LocalPartition 3 is added; with trails only on 1 and 2 it is left out.
            foreach (TreeNode cn in node.ParentNode.Nodes)
            {
                if (!(cn is Bshes8TrailTreeNode))
                    continue;

                DeviceCustomInfo segmentInfo = ((Bshes8TrailTreeNode)cn).GetDeviceInfo();

                // Trails without device info are passed over, and the first match adds the node
                // once and stops the scan.
                if (segmentInfo != null && segmentInfo.LocalPartition == node.Info.Number)
                {
                    AddNewNode(entity, node);
                    return;
                }
            }
        }

        public override void Visit(TreeEntity entity, RootTreeNode node)
        {
            SkipNode(entity, node);
        }

        public override void Visit(TreeEntity entity, SystemTreeNode node)
        {
            SkipNode(entity, node);
        }

        public override void Visit(TreeEntity entity, SegmentTreeNode node)
        {
            AddNewNode(entity, node);
        }

        public override void Visit(TreeEntity entity, SegmentControlTreeNode node)
        {
            AddNewNode(entity, node);
        }

        public override void Visit(TreeEntity entity, SegmentDevTreeNode node)
        {
            AddNewNode(entity, node);
        }

        public override void Visit(TreeEntity entity, StreletcExpanderTreeNode node)
        {
            // An expander numbered 0 goes to SkipNode instead of being added.
            if (node.Info.Number != 0)
                AddNewNode(entity, node);
            else
                SkipNode(entity, node);
        }

        public override void Visit(TreeEntity entity, StreletcRouterTreeNode node)
        {
            AddNewNode(entity, node);
        }

        public override void Visit(TreeEntity entity, StreletcPartitionTreeNode node)
        {
            // Partitions with no related elements below them are left out.
            if (node.Info.GetRelatedElementsDown().Any())
                AddNewNode(entity, node);
        }

        public override void Visit(TreeEntity entity, BSLPartitionTreeNode node)
        {
            // Partition number 127 is never shown, even when a child refers to it.
            if (node.Info.Number == 127)
                return;

            foreach (TreeNode cn in node.ParentNode.Nodes)
            {
                if (!(cn is BSLChildTreeNode))
                    continue;

                // The as-cast yields null for children whose Info is not a BSLChildPlugClass, so
                // they are passed over like a non-matching child.
                BSLChildPlugClass partitionsInfo = ((BSLChildTreeNode)cn).Info as BSLChildPlugClass;

                if (partitionsInfo != null && partitionsInfo.LocalPartition == node.Info.Number)
                {
                    AddNewNode(entity, node);
                    return;
                }
            }
        }

        public override void Visit(TreeEntity entity, BR3PartitionTreeNode node)
        {
            AddNewNode(entity, node);
        }

        public override void Visit(TreeEntity entity, StartPartitionTreeNode node)
        {
            // Both conditions must hold. For example, 31 with related elements is added, while 32
            // or above is never added.
            if (node.Info.Number < 32 && node.Info.GetRelatedElementsDown().Any())
                AddNewNode(entity, node);
        }

        public override string GetViewname()
        {
            return LocString.KeyToString("TREE_MODE_PARTITIONS");
        }
    }
}
