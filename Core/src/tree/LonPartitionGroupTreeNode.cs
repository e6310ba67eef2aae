/*
 * Tree node for a group of partitions: it links partition nodes by Guid in its linked info, lists
 * those links, labels itself with its global number and resets programmed state through the
 * segment controller.
 */
using Core.tree.Utils;
using Localization;
using System.Collections.Generic;

namespace Core.tree
{
	public class LonPartitionGroupTreeNode : IndicatedTreeNode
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
                // The address comes from the group's GlobalNumber rather than Number; e.g.
                // GlobalNumber 7 with name "A" gives CustomKey, then "7", then "(A)".
                int addInt = ((CustomPartitionGroup)Info).GlobalNumber;
                CustomAddres = addInt.ToString();
            }
           
            if (!string.IsNullOrEmpty(name))
                Text = string.Format("{0}: {1} ({2})", CustomKey, CustomAddres, name);
            else
                Text = string.Format("{0}: {1}", CustomKey, CustomAddres);
        }

        public bool AddEntity(LonPartitionTreeNode node)
        {
            BaseLinkedInfo linkedInfo = Info as BaseLinkedInfo;
            // A partition already linked by Guid is skipped and false is returned, as it is when
            // the info is not a BaseLinkedInfo.
            if (linkedInfo != null && !linkedInfo.ContainChildLink(node.Guid))
            {
                linkedInfo.AddChildLink(this, node);
                return true;
            }
            return false;
        }
        public System.Collections.Generic.ICollection<System.Guid> GetChildEntities()
        {
            BaseLinkedInfo linkedInfo = Info as BaseLinkedInfo;
            if (linkedInfo != null)
                return linkedInfo.GetChildEntities();
            // Without linked info an empty list is returned instead of null.
            return new List<System.Guid>();
        }
        public CustomPartitionGroup PartitionGroupInfo
        {
            get
            {
                return (CustomPartitionGroup)Info;
            }
        }


        public override IndicatedType GetIndicatedType()
        {
            return IndicatedType.LonPartitionGroup;
        }
        public override bool DropProgrammed()
        {
            // The group's own state is cleared first; that result is ignored and the segment
            // controller decides the return value.
            base.DropProgrammed();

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
