/*
 * Adds dragged partition nodes to partition groups when they are dropped on the system node or on
 * a global partition group node. Each Visit override hands the strategy a typed drop delegate for
 * LonPartitionTreeNode, and the strategy passes in the dragged nodes, the target and the
 * container. Both DropPartitions overloads group the dragged partitions by segment and make or
 * reuse one partition-group node per segment through dataController. The global-group overload
 * also rewrites the target's links through NodeLinksChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core;
using Core.Common.Descriptions;
using Core.tree;
using Engine;
using Engine.Utils.TextGenerators;
using Telvanor.GUI.Common.TreeEnvironment;

namespace Telvanor.GUI.Common.Visitors.PartitionGroup.StandartView
{
	/// <summary>
	/// Посетитель перемещения мышью по дереву
	/// </summary>
	// ReSharper disable once InconsistentNaming
	internal class PartitionGroupDragDropVisitor : TreeEnvironment.DragDrop.DragDropVisitor
	{
		/// <summary>
		/// Returning false lets partitions be dragged onto targets outside their own segment.
		/// </summary>
		public override bool DragOnlyInsideSegment()
		{
			return false;
		}

		/// <summary>
		/// Asks dataController to add a partition-group node under each distinct segment found
		/// among the dropped partitions; the partitions are not attached here.
		/// </summary>
		private void DropPartitions(IEnumerable<LonPartitionTreeNode> listPartition, SystemTreeNode systemTreeNode, TreeEntity entity)
		{
				int nex = dataController.GetNextFreeGlobalPartGroupNumber();               
				foreach (var segmentPartition in listPartition.GroupBy(r => r.SegmentGuid)
					.Select(r=>r))
				{
					dataController.AddNode(this, segmentPartition.Key, string.Empty, SegmentForm.LonPartitionGroupKey, (z) => false);
				}
		}

		/// <summary>
		/// For each segment in the drop, reuses that segment's partition group or asks for a new
		/// one, then passes the collected group Guids to NodeLinksChange as the new links of the
		/// target global group.
		/// </summary>
		private void DropPartitions(IEnumerable<LonPartitionTreeNode> listPartition, GlobalPartitionGroupTreeNode node, TreeEntity entity)
		{
			IEnumerable<IGrouping<Guid, LonPartitionTreeNode>> partitionsBySegment = listPartition.GroupBy(r => r.SegmentGuid).Select(r => r);
			var guids = new List<Guid>(); 
			
			foreach (var segmentGroup in partitionsBySegment)
			{
				// A segment Guid that dataController cannot resolve is skipped silently.
				CustomTreeNode segmentPartition = dataController.GetNode(this, segmentGroup.Key);
				if (segmentPartition != null)
				{
					var partitionGroup =
						segmentPartition.Nodes.OfType<LonPartitionGroupTreeNode>().FirstOrDefault(r => r.SegmentGuid == segmentPartition.Guid);
					
					// When the segment has no group yet, only the group node is requested; the
					// dropped partitions are not attached to it and its Guid is not added to the
					// links in this pass.
					if (partitionGroup == null)
						dataController.AddNode(this, segmentGroup.Key, string.Empty, SegmentForm.LonPartitionGroupKey,
							(r => r.SegmentGuid == segmentPartition.Guid));
					else
					{
						// Loops over all dropped partitions and keeps those of this group's
						// segment; the group Guid is appended once per matching partition, so
						// guids can repeat.
						foreach (var partition in listPartition)
						{
							if (partitionGroup.SegmentGuid == partition.SegmentGuid)
							{
								partitionGroup.AddEntity(partition);
								partitionGroup.DropProgrammed();
								guids.Add(partitionGroup.Guid);
							}
						}
					}
				}
			}
			// Runs even when guids is empty.
			dataController.NodeLinksChange(this, node.Guid, guids);
		}

		public override void Visit(TreeEnvironment.DragDrop.DragDropStrategy entity, SystemTreeNode node)
		{
			base.Visit(entity, node);
			entity.ProcessDelegate<LonPartitionTreeNode,SystemTreeNode>(typeof(LonPartitionTreeNode),((listPartition, systemTreeNode, entityContainer) => DropPartitions(listPartition, systemTreeNode, entityContainer)),
			(p) => false);
		}

		public override void Visit(TreeEnvironment.DragDrop.DragDropStrategy entity, GlobalPartitionGroupTreeNode node)
		{
			base.Visit(entity, node);
			entity.ProcessDelegate<LonPartitionTreeNode, GlobalPartitionGroupTreeNode>(typeof(LonPartitionTreeNode), ((listPartition, systemTreeNode, entityContainer) => DropPartitions(listPartition, systemTreeNode, entityContainer)),
			(p) => false);
		}
	}
}
