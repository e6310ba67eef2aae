/*
 * Builds the detailed partition-groups tree by deciding, per node type, whether a visited node is
 * added, skipped or ignored under the current context. System and segment nodes are always added.
 * Partition groups and partitions bring their linked nodes along. Device nodes are added only
 * beneath a partition, by matching their LocalPartition to the partition's Number. Node types with
 * empty overrides add nothing when visited directly.
 */
using System.Linq;
using Telvanor.Configuration;
using Core;
using Core.DeviceTypes;
using Core.tree;
using Engine;
using Engine.Controls.Common;
using Telvanor.GUI.Common.TreeEnvironment;

namespace Telvanor.GUI.Common.Visitors.PartitionGroup.AdvancedView
{
	public sealed class DetailVisitor : CommonControlVisitor
	{
		public DetailVisitor(CommonTreeModel treeModel, NodesList nodes, DataController control, TreeHolder holder)
			: base(treeModel, nodes, control, holder)
		{
			// The mode is stored as an int in the inherited viewMode field, the same value the
			// plainer AdvancedView Visitor sets.
			viewMode = (int)Consts.ViewModes.PartitionGroupsConfig;
		}

		public override void Visit(TreeEntity context, RootTreeNode node)
		{
			// The root gets SkipNode instead of AddNewNode, so no node is created for it.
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

		public override void Visit(TreeEntity context, SegmentControlTreeNode node)
		{
			// Device-level nodes pass typeof(LonPartitionTreeNode) as a third AddNewNode argument,
			// which system and segment nodes do not.
			AddNewNode(context, node, typeof(LonPartitionTreeNode));
		}

		public override void Visit(TreeEntity context, RropTrailTreeNode node)
		{
			AddNewNode(context, node, typeof(LonPartitionTreeNode));
		}

		public override void Visit(TreeEntity context, SegmentDevTreeNode node)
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
		}

		public override void Visit(TreeEntity context, BSLChildTreeNode node)
		{
			AddNewNode(context, node, typeof(LonPartitionTreeNode));
		}

		public override void Visit(TreeEntity context, StreletcPartitionTreeNode node)
		{
			// This runs only under a partition context. The Select is lazy, so GetNode is called
			// as the foreach walks. Unresolved elements are dropped, and an element is added only
			// when HasOwnSubinputs is false; the pukID it outputs is not read.
			if (context.CustomNode is LonPartitionTreeNode)
			{
				var list = node.Info.GetRelatedElementsDown().Select(e => controller.GetNode(this, e)).Where(e => e != null);

				int pukID;
				foreach (var element in list)
					if (!element.Info.HasOwnSubinputs(out pukID))
						AddNewNode(context, element);
			}
		}

		public override void Visit(TreeEntity context, BSLPartitionTreeNode node)
		{
			// Children are found among this partition's siblings. For example, with Number 3, a
			// BSLChildTreeNode whose LocalPartition is 3 is added and one with 2 is not. Only a
			// SegmentDevTreeNode context blocks this, not a missing partition context.
			if (context.CustomNode is SegmentDevTreeNode) return;

			foreach (CustomTreeNode n in node.ParentNode.Nodes)
			{
				if (!(n is BSLChildTreeNode)) continue;

				BSLChildPlugClass a = n.Info as BSLChildPlugClass;
				if (a != null && a.LocalPartition == node.Info.Number)
					AddNewNode(context, n);
			}
		}

		public override void Visit(TreeEntity context, BR3PartitionTreeNode node)
		{
			if (context.CustomNode is SegmentDevTreeNode) return;

			foreach (CustomTreeNode n in node.ParentNode.Nodes)
			{
				// Any sibling except another BR3 partition qualifies if its Info is
				// DeviceCustomInfo with a matching LocalPartition.
				if (n is BR3PartitionTreeNode) continue;

				if (n.Info is DeviceCustomInfo && ((DeviceCustomInfo)n.Info).LocalPartition == node.Info.Number)
					AddNewNode(context, n);
			}
		}

		public override void Visit(TreeEntity context, StartPartitionTreeNode node)
		{
			if (context.CustomNode is SegmentDevTreeNode) return;

			// Related elements that GetNode cannot resolve return null and are passed over.
			foreach (var elementGuid in node.Info.GetRelatedElementsDown())
			{
				var element = controller.GetNode(this, elementGuid);
				if (element == null) continue;

				AddNewNode(context, element);
			}
		}

		public override void Visit(TreeEntity context, LonPartitionTreeNode node)
		{
			// A partition appears only inside a group. Its new context then receives its linked
			// nodes, which in turn reach the device overrides above.
			if (!(context.CustomNode is LonPartitionGroupTreeNode)) return;

			var newContext = AddNewNode(context, node);
			AddLinkedNodes(newContext, node);
		}

		public override void Visit(TreeEntity context, RelayOutputNode node)
		{
		}

		public override void Visit(TreeEntity context, LonPartitionGroupTreeNode node)
		{
			// Extinguisher groups are hidden when the ShowOsupsAdvertisement parameter reads
			// false; the call passes true as its second argument.
			if (node is ExtinguisherPartitionGroupTreeNode && !Telvanor.Configuration.Configuration.Instance.GetBoolParameter(ParamsLibrary.ShowOsupsAdvertisement, true))
				return;

			var newContext = AddNewNode(context, node);
			AddLinkedNodes(newContext, node);
		}

		public override void Visit(TreeEntity context, RelayGroupTreeNode node)
		{
		}

		public override void Visit(TreeEntity context, AlertZoneTreeNode node)
		{
		}

		public override void Visit(TreeEntity context, HWUserGroupTreeNode node)
		{
		}

		public override void Visit(TreeEntity context, HWUserTreeNode node)
		{
		}

		public override void Visit(TreeEntity context, Bshes8PartitionTreeNode node)
		{
			// Only Bshes8TrailTreeNode siblings with a matching LocalPartition are added, so the
			// direct trail override below stays empty.
			if (!(context.CustomNode is LonPartitionTreeNode)) return;

			foreach (CustomTreeNode n in node.ParentNode.Nodes)
			{
				if (!(n is Bshes8TrailTreeNode)) continue;

				DeviceCustomInfo a = n.Info as DeviceCustomInfo;
				if (a != null && a.LocalPartition == node.Info.Number)
					AddNewNode(context, n);
			}
		}

		public override void Visit(TreeEntity context, Bshes8TrailTreeNode node)
		{
		}
	}
}
