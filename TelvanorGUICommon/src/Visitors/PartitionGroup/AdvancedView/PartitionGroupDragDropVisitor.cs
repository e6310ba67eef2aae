/*
 * Handles drops of partition nodes onto a segment or a partition group. A drop on a segment
 * creates a new group numbered with the next free global partition-group number and fills it from
 * the new node's callback. A drop on an existing group fills that group directly. Filling adds
 * each partition, calls DropProgrammed, then reports the new links by Guid.
 */
using Core.tree;
using Telvanor.GUI.Common.TreeEnvironment.DragDrop;
using Telvanor.GUI.Common.TreeEnvironment;
using System.Collections.Generic;
using System.Linq;

namespace Telvanor.GUI.Common.Visitors.PartitionGroup.AdvancedView
{
	public class PartitionGroupDragDropVisitor : DragDropVisitor
	{
		private void AddPartitions(IEnumerable<LonPartitionTreeNode> partitions, SegmentTreeNode segment, TreeEntity from)
		{
			// The number is fetched before AddNode so the callback lambda can capture it.
			var partitionGroupNumber = dataController.GetNextFreeGlobalPartGroupNumber();
			
			dataController.AddNode(this, segment.Guid, string.Empty, SegmentForm.LonPartitionGroupKey, c =>
			{
				// The as-cast assumes AddNode hands back the group created for
				// LonPartitionGroupKey; any other node would make partitionGroup null.
				var partitionGroup = c as LonPartitionGroupTreeNode;
				partitionGroup.Info.Number = partitionGroupNumber;
				AddPartitions(partitions, partitionGroup, from);
				return true;
			});
		}

		private void AddPartitions(IEnumerable<LonPartitionTreeNode> partitions, LonPartitionGroupTreeNode partitionGroup, TreeEntity from)
		{
			foreach (var partition in partitions)
				partitionGroup.AddEntity(partition);

			partitionGroup.DropProgrammed();
			// partitions is enumerated a second time here for the Guid list, after the foreach.
			dataController.NodeLinksChange(this, partitionGroup.Guid, partitions.Select(e => e.Guid));
		}

		public override void Visit(DragDropStrategy context, SegmentTreeNode node)
		{			
			base.Visit(context, node);
			
			// Partitions dropped on a segment are routed to the segment overload of AddPartitions.
			context.ProcessDelegate<LonPartitionTreeNode, SegmentTreeNode>(typeof(LonPartitionTreeNode), AddPartitions, 
				new Strategy(s => false));
		}

		public override void Visit(DragDropStrategy context, LonPartitionGroupTreeNode node)
		{
			base.Visit(context, node);

			context.ProcessDelegate<LonPartitionTreeNode, LonPartitionGroupTreeNode>(typeof(LonPartitionTreeNode), AddPartitions,
				new Strategy(t => false));
		}
	}
}
