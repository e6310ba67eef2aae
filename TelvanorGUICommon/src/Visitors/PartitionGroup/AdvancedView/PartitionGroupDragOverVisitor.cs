/*
 * Allows a copy-drop onto a segment or partition group only when partition nodes are being dragged
 * and the target is not itself among the dragged nodes.
 */
using Core.tree;
using Telvanor.GUI.Common.TreeEnvironment.DragOver;
using System.Linq;

namespace Telvanor.GUI.Common.Visitors.PartitionGroup.AdvancedView
{
	public class PartitionGroupDragOverVisitor : DragOverVisitor
	{
		public override void Visit(DragOverStrategy context, SegmentTreeNode node)
		{
			base.Visit(context, node);
			context.Copy = context.TypeExists(typeof(LonPartitionTreeNode));
			// The Aggregate acts as an Any test for the target. Whatever Copy value the base call
			// set is overwritten.
			context.Copy = context.Copy && !context.GetDragedNodes().Aggregate(false, (b, n) => b = b || n == node);
		}

		public override void Visit(DragOverStrategy context, LonPartitionGroupTreeNode node)
		{
			base.Visit(context, node);
			context.Copy = context.TypeExists(typeof(LonPartitionTreeNode));
			context.Copy = context.Copy && !context.GetDragedNodes().Aggregate(false, (b, n) => b = b || n == node);
		}
	}
}
