/*
 * Tree node for a single partition that, through AddEntity, accepts either local partitions or
 * devices and records each child as a link in its CustomPartition info. The kind of the first
 * child added fixes the partition type, and later children must match it. The node labels itself
 * with its info number and resets programmed state only through its segment's controller.
 */
using System;
using Core.tree.Utils;
using Localization;

namespace Core.tree
{
	public class LonPartitionTreeNode : IndicatedTreeNode
	{
        public override void AcceptVisitor<T>(T context, Core.tree.Utils.IVisitor<T> visitor)
        {
            visitor.Visit(context, this);
        }
        public override void RenameNode(string name, bool load)
        {
            CustomName = name;
            if (!load)
            {
                int addInt = Info.Number;
                CustomAddres = addInt.ToString();
            }
           
            if (!string.IsNullOrEmpty(name))
                Text = string.Format("{0}: {1} ({2})", CustomKey, CustomAddres, name);
            else
                Text = string.Format("{0}: {1}", CustomKey, CustomAddres);
        }
        
        private static PartitionTypes GetChildType(CustomTreeNode node)
        {
            // Any LocalPartitionTreeNode makes a partition container; every other node kind counts
            // as a device container.
            if (node is LocalPartitionTreeNode)
                return PartitionTypes.PartitionContainer;
            else
                return PartitionTypes.DeviceContainer;
        }
        public bool AddEntity(CustomTreeNode node)
        {
            CustomPartition part = (CustomPartition)Info;
            // An empty partition accepts the first child and takes its kind, e.g. adding a
            // LocalPartitionTreeNode turns it into a PartitionContainer, after which device nodes
            // are refused with false.
            if (part.PartitionType == PartitionTypes.EmptyPartition)
            {
                part.AddChildLink(this, node);
                part.PartitionType = GetChildType(node);
                return true;
            }
            if (part.PartitionType == GetChildType(node))
            {
                part.AddChildLink(this, node);
                part.PartitionType = GetChildType(node);
                return true;
            }
            return false;
        }
        public System.Collections.Generic.ICollection<System.Guid> GetChildEntities()
        {
            return ((CustomPartition)Info).GetChildEntities();
        }

        public CustomPartition PartitionInfo
        {
            get
            {
                return (CustomPartition)Info;
            }
        }
        public bool Load()
        {
            return true;
        }

        public override IndicatedType GetIndicatedType()
        {
            return IndicatedType.LonPartition;
        }

        public override bool DropProgrammed()
        {
            // The result comes only from the segment controller; with no segment or controller it
            // is false.
            SegmentTreeNode node = Segment;

            if (node == null)
                return false;

            SegmentControlTreeNode segmentController = node.GetSegmentController() as SegmentControlTreeNode;

            if (segmentController != null)
                return segmentController.DropProgrammed();

            return false;
        }
    }
}
