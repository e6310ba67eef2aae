/*
 * Sets context.Copy on the drag strategy while items are dragged over a segment node or a LON
 * partition node. Each Visit first runs the base DragOverVisitor logic and then rewrites Copy from
 * the node types found in the drag. It then keeps Copy only when the dragged set mixes
 * SegmentDevTreeNode entries with other entries. For a LON partition that is not a device
 * container, the value base.Visit left in Copy is kept and only that mixing filter applies.
 */
using System.Linq;
using Telvanor.GUI.Common.TreeEnvironment.DragOver;
using Core.tree;
using System;
using Core;
using Engine;
using Localization;

namespace Telvanor.GUI.Common.Visitors.Partitions
{
    public class PartitionsFormDragOverVisitor : DragOverVisitor
    {
        public override void Visit( DragOverStrategy context, SegmentTreeNode node )
        {
            base.Visit( context, node );
            // This assignment replaces whatever Copy held after base.Visit, and any one of the
            // listed types in the drag is enough to make it true.
            context.Copy = context.TypeExists( typeof ( StreletcPartitionTreeNode ) ) ||
                           context.TypeExists( typeof ( SegmentDevTreeNode ) ) ||
                           context.TypeExists( typeof ( StreletcExpanderTreeNode ) ) ||
                           context.TypeExists( typeof ( SegmentControlTreeNode ) ) ||
                           context.TypeExists( typeof ( RropTreeNode ) ) ||
                           context.TypeExists( typeof ( StreletcRouterTreeNode ) ) ||
                           context.TypeExists( typeof( BSLPartitionTreeNode ) ) ||
                           context.TypeExists( typeof( BR3PartitionTreeNode) ) ||
                           context.TypeExists( typeof( StartPartitionTreeNode ) ) ||
                           context.TypeExists( typeof( Bshes8PartitionTreeNode ) );
            // This works like Any: it is true when at least one dragged node's TypeName equals the
            // SegmentDevTreeNode constant, and an empty drag gives false.
            context.Copy = context.Copy && context.GetDragedNodes()
                                               .Aggregate( false,
                (b, e) => b || string.Equals(e.Info.TypeName, BrwConstants.SegmentDevTreeNode));
            // Copy is dropped when every dragged node is a SegmentDevTreeNode. For example,
            // [SegmentDev, Rrop] keeps Copy, while [SegmentDev] alone or [Rrop] alone ends false.
            context.Copy = context.Copy && !context.GetDragedNodes().All(e => string.Equals(e.Info.TypeName, BrwConstants.SegmentDevTreeNode));
        }


        public override void Visit( DragOverStrategy context, LonPartitionTreeNode node )
        {
            base.Visit( context, node );

            var control = ApplicationManager.Instance.GetDataController();

            if ( node.PartitionInfo.PartitionType == PartitionTypes.DeviceContainer )
            {
                // Only the first element related downward is checked, and FirstOrDefault may hand
                // a default value to GetNode. A null result skips the early exit.
                var node1 = control.GetNode( this, node.Info.GetRelatedElementsDown().FirstOrDefault() );

                if (node1 != null && string.Equals(node1.Info.TypeName, BrwConstants.SegmentDevTreeNode))
                {
                    context.Copy = false;
                    return;
                }

                context.Copy = context.TypeExists(typeof(SegmentDevTreeNode)) ||
                               context.TypeExists(typeof(StreletcExpanderTreeNode)) ||
                               context.TypeExists(typeof(SegmentControlTreeNode)) ||
                               context.TypeExists(typeof(StreletcRouterTreeNode)) ||
                               context.TypeExists(typeof(RropTreeNode));
            }
            

            context.Copy = context.Copy && context.GetDragedNodes()
                                               .Aggregate( false,
                (b, e) => b || string.Equals(e.Info.TypeName, BrwConstants.SegmentDevTreeNode));
            context.Copy = context.Copy && !context.GetDragedNodes().All(e => string.Equals(e.Info.TypeName, BrwConstants.SegmentDevTreeNode));
        }
    }
}
