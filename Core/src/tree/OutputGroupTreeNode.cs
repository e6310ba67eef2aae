/*
 * Node for a group of relay outputs whose Info must implement ILinkedInfo, otherwise each cast
 * throws InvalidCastException; child relay outputs are kept as Guid links in that Info, and
 * programming state is read from the segment's controller.
 */
namespace Core.tree
{
    using System;
    using System.Collections.Generic;

    public class OutputGroupTreeNode : IndicatedTreeNode
    {
        public IEnumerable<Guid> GetChildEntities()
        {
            return ((ILinkedInfo)Info).GetChildEntities();
        }

        public virtual bool AddEntity(RelayOutputNode node)
        {
            // A Guid already linked is not added twice; the call returns false and leaves the
            // links unchanged.
            if (!((ILinkedInfo)Info).ContainChildLink(node.Guid))
            {
                ((ILinkedInfo)Info).AddChildLink(this, node);
                return true;
            }
            return false;
        }

        public ILinkedInfo LinkedInfo
        {
            get
            {
                return (ILinkedInfo)Info;
            }
        }

        public override bool DropProgrammed()
        {
            SegmentTreeNode segment = Segment;
            // Without a segment, or when the segment has no controller, the answer is false.
            if (segment == null) return false;

            SegmentControlTreeNode segControl = segment.GetSegmentController();
            return segControl != null && segControl.DropProgrammed();
        }

        public override IndicatedType GetIndicatedType()
        {
            return IndicatedType.LonRelayGroup;
        }
    }

}
