/*
 * Builds the compact partition-groups tree. The root is skipped, system and segment nodes are
 * added, and groups are added with their linked nodes. Extinguisher groups are hidden by the same
 * parameter check used in DetailVisitor. A partition shows only inside a group. Unlike
 * DetailVisitor, it gets no AddLinkedNodes call, and no device-level overrides exist here.
 */
using Core.DeviceTypes;
using Core.tree;
using Engine;
using Engine.Controls.Common;
using Telvanor.Configuration;
using Core;
using Telvanor.GUI.Common.TreeEnvironment;

namespace Telvanor.GUI.Common.Visitors.PartitionGroup.AdvancedView
{
	public sealed class Visitor : CommonControlVisitor
	{
		public Visitor(CommonTreeModel treeModel, NodesList nodes, DataController control, TreeHolder holder)
			: base(treeModel, nodes, control, holder)
		{
			viewMode = (int)Consts.ViewModes.PartitionGroupsConfig;
		}

		public override void Visit(TreeEntity context, RootTreeNode node)
		{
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

		public override void Visit(TreeEntity context, LonPartitionTreeNode node)
		{
			// Outside a group context a partition is silently not added.
			if (context.CustomNode is LonPartitionGroupTreeNode)
				AddNewNode(context, node);
		}

		public override void Visit(TreeEntity context, LonPartitionGroupTreeNode node)
		{
			if (node is ExtinguisherPartitionGroupTreeNode && !Telvanor.Configuration.Configuration.Instance.GetBoolParameter(ParamsLibrary.ShowOsupsAdvertisement, true))
				return;

			var newContext = AddNewNode(context, node);
			// Linked nodes are attached under the new group node, not under the segment context.
			AddLinkedNodes(newContext, node);
		}
	}
}
