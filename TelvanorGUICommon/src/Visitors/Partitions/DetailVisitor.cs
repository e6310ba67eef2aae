/*
 * Builds the entries of the partitions-configuration view by choosing, for each node type in the
 * device tree, whether to skip it, add it, or add the devices tied to it instead. System and
 * segment nodes are added as they are, and segment-level devices are added with
 * LonPartitionTreeNode passed to AddNewNode. Partition nodes are not shown as such: each one looks
 * up its devices, either through related elements resolved by controller.GetNode or by matching
 * LocalPartition against the partition Number among its siblings. Those devices are added, or
 * re-dispatched to their own Visit, under the caller's context.
 */
using System.Windows.Forms;
using System.Linq;
using Core;
using Core.tree;
using Engine.Controls.Common;
using Telvanor.GUI.Common.TreeEnvironment;
using Engine;
using Core.DeviceTypes;

namespace Telvanor.GUI.Common.Visitors.Partitions
{
    public class DetailVisitor : CommonControlVisitor
    {
        public DetailVisitor(CommonTreeModel treeModel, NodesList nodes, DataController control, TreeHolder holder)
            : base(treeModel, nodes, control, holder)
        {
            // Fixes the view mode for this visitor so the base class builds entries for the
            // partitions configuration.
            viewMode = (int)Consts.ViewModes.PartitionsConfig;
        }

        public override void Visit(TreeEntity context, RootTreeNode node)
        {
            // The root gets no entry of its own.
            SkipNode(context, node);
        }

        public override void Visit(TreeEntity context, SystemTreeNode node)
        {
            AddNewNode(context, node);
        }


        public override void Visit(TreeEntity context, SegmentTreeNode node)
        {
            AddNewNode(context, node);
        }


        #region Segment Visit
        public override void Visit(TreeEntity context, SegmentControlTreeNode node)
        {
            AddNewNode(context, node, typeof(LonPartitionTreeNode));
        }

        public override void Visit(TreeEntity context, SegmentDevTreeNode node)
        {
            AddNewNode(context, node, typeof(LonPartitionTreeNode));
        }

        public override void Visit(TreeEntity context, RropTrailTreeNode node)
        {
            AddNewNode(context, node, typeof(LonPartitionTreeNode));
        }

        public override void Visit(TreeEntity context, StreletcExpanderTreeNode node)
        {
            AddNewNode(context, node, typeof(LonPartitionTreeNode));
        }

        public override void Visit(TreeEntity context, StreletcRouterTreeNode node)
        {
            AddNewNode(context, node, typeof(LonPartitionTreeNode));
        }

        public override void Visit(TreeEntity context, StreletcSensorTreeNode node)
        {
            // A null context means there is no entry to attach to, so the sensor is dropped rather
            // than added.
            if (context == null)
                return;

            AddNewNode(context, node, typeof(LonPartitionTreeNode));
        }

        public override void Visit(TreeEntity context, BSLChildTreeNode node)
        {
            if (context == null)
                return;

            AddNewNode(context, node, typeof(LonPartitionTreeNode));
        }

        #endregion
        // базовый раздел
        #region StreletcPartition

        public override void Visit(TreeEntity context, StreletcPartitionTreeNode node)
        {
            // Partitions reached under an expander are not expanded here, so their devices are not
            // listed a second time below the expander.
            if (context != null && context.CustomNode is StreletcExpanderTreeNode) return;

            // Resolves each related lower element to its tree node and drops elements that have no
            // node.
            var t = node.Info.GetRelatedElementsDown().Select( e => controller.GetNode(this, e) ).Where( e => e != null );
            foreach (var n in t)
            {
                int d = 0;
                // Only elements without their own subinputs are listed; the count written to d is
                // not used.
                if (!n.Info.HasOwnSubinputs(out d))
                {
                    // если узел является сенсором - выводим сенсор напрямую а не раздел, во избежание зацикливания
                    if (n is StreletcSensorTreeNode)
                        Visit(context, (StreletcSensorTreeNode)n);
                    else
                        AddNewNode(context, n, typeof(LonPartitionTreeNode));
                }
            }
        }

        public override void Visit(TreeEntity context, BSLPartitionTreeNode node)
        {

            // Under a segment device the BSL partition adds nothing.
            if ((context.CustomNode as SegmentDevTreeNode) != null)
                return;

            // Devices of a BSL partition are its siblings, so the scan runs over the parent's
            // children and keeps BSL children whose LocalPartition equals this partition's Number,
            // e.g. Number 3 selects children with LocalPartition 3.
            foreach (CustomTreeNode n in node.ParentNode.Nodes)
            {
                if (!(n is BSLChildTreeNode))
                    continue;

                BSLChildPlugClass foundInfo = n.Info as BSLChildPlugClass;
                if (foundInfo != null)
                    if (foundInfo.LocalPartition == node.Info.Number)
                    {
                        // Routes the child through its own Visit, which adds it only when the
                        // context is not null.
                        if (n is BSLChildTreeNode)
                            Visit(context, (BSLChildTreeNode)n);
                        else
                            AddNewNode(context, n, typeof(LonPartitionTreeNode));
                    }
            }

        }


        public override void Visit(TreeEntity context, LonPartitionTreeNode node)
        {
            // The new entry is returned so the linked nodes can be placed under it; it must exist
            // before AddLinkedNodes runs.
            TreeEntity added = AddNewNode(context, node);
            AddLinkedNodes(added, node);
        }


        public override void Visit(TreeEntity context, Bshes8PartitionTreeNode node)
        {
            if (context.CustomNode as SegmentDevTreeNode != null)
                return;

            // Same sibling scan as for BSL partitions, but only Bshes8 trail nodes with a matching
            // LocalPartition are added, without the LonPartitionTreeNode argument.
            foreach (CustomTreeNode n in node.ParentNode.Nodes)
            {
                if (!(n is Bshes8TrailTreeNode))
                    continue;

                DeviceCustomInfo foundInfo = n.Info as DeviceCustomInfo;
                if (foundInfo != null)
                    if (foundInfo.LocalPartition == node.Info.Number)
                    {
                        AddNewNode(context, n);
                    }
            }
        }

        public override void Visit(TreeEntity context, Bshes8TrailTreeNode node)
        {
            AddNewNode(context, node, typeof(LonPartitionTreeNode));
        }

        public override void Visit(TreeEntity context, BR3PartitionTreeNode node)
        {
            if (context.CustomNode as SegmentDevTreeNode != null)
                return;

            foreach (CustomTreeNode n in node.ParentNode.Nodes)
            {
                // Any sibling type except another BR3 partition may match, as long as its info is
                // DeviceCustomInfo with the same LocalPartition.
                if (n is BR3PartitionTreeNode)
                    continue;

                if (n.Info is DeviceCustomInfo && ((DeviceCustomInfo)n.Info).LocalPartition == node.Info.Number)
                {
                    AddNewNode(context, n);
                }
            }
        }

        public override void Visit(TreeEntity context, StartPartitionTreeNode node)
        {
            if (context.CustomNode as SegmentDevTreeNode != null)
                return;

            // Devices come from the related lower elements instead of the siblings; elements with
            // no tree node are skipped.
            foreach (var e in node.Info.GetRelatedElementsDown())
            {
                CustomTreeNode n = controller.GetNode(this, e);
                if (n == null) continue;

                AddNewNode(context, n);
            }
        }

        public override void Visit(TreeEntity context, StartSigLineDevTreeNode node)
        {
            if (context == null)
                return;

            AddNewNode(context, node);
            return;
        }
        #endregion
    }
}
