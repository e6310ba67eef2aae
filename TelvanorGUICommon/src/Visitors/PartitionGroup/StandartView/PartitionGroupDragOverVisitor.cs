/*
 * Lets a drag hover count as a copy only when the dragged data holds LonPartitionTreeNode items
 * and the target is the system node or a global partition group, matching the two drop targets
 * handled by PartitionGroupDragDropVisitor. GetDefaultTargets supplies the system node's entries
 * as the fallback drop target.
 */
using System;
using System.Linq;
using Telvanor.GUI.Common.TreeEnvironment;
using Core.tree;
using Engine;
using tree = Core.tree;

namespace Telvanor.GUI.Common.Visitors.PartitionGroup.StandartView
{
	public class PartitionGroupDragOverVisitor : TreeEnvironment.DragOver.DragOverVisitor
	{
		public override void Visit(TreeEnvironment.DragOver.DragOverStrategy context, SystemTreeNode node)
		{
			base.Visit(context, node);
			// The base visit runs first, and this assignment then overrides whatever Copy value it
			// set.
			context.Copy = context.TypeExists(typeof(LonPartitionTreeNode));
		}

		public override void Visit(TreeEnvironment.DragOver.DragOverStrategy context, GlobalPartitionGroupTreeNode node)
		{
			base.Visit(context, node);
			context.Copy = context.TypeExists(typeof(LonPartitionTreeNode));
		}


		public override System.Collections.Generic.IEnumerable<TreeEnvironment.TreeEntity> GetDefaultTargets(NodesList nodes,
			TreeEnvironment.DragOver.DragOverStrategy strateg)
		{
			var system = Controller.GetSystemTreeNode();
			// Returns null, not an empty sequence, when no system node exists or the list does not
			// contain it.
			if (system == null || !nodes.ContainsNode(system.Guid))
			{
				return null;
			}
			return nodes.GetNodes(system.Guid).ToArray();
		}
	}
}
