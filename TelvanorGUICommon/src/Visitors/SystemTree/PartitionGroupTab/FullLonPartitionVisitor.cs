/*
 * Builds the partition-group tab, in which a LON partition context collects the trails belonging
 * to partitions. Most device and segment types are added with LonPartitionTreeNode passed as a
 * type argument. Each partition type finds its own trails, either among its parent's child nodes
 * by matching partition numbers, or through GetRelatedElementsDown ids resolved by
 * controller.GetNode. Root and system nodes are skipped, and a LON partition adds itself and then
 * calls AddLinkedNodes on the result.
 */
using System.Linq;
using Telvanor.GUI.Common.TreeEnvironment;
using Core;
using Core.DeviceTypes;
using Core.tree;
using Engine;
using Engine.Controls.Common;
using Localization;

namespace Telvanor.GUI.Common.Visitors.SystemTree.PartitionGroupTab {
	class FullLonPartitionVisitor : CommonControlVisitor {
        public FullLonPartitionVisitor(CommonTreeModel treeModel, 
			NodesList nodes, 
			DataController control, TreeHolder holder) : 
			base(treeModel, nodes, control, holder) { 
			// Uses the PartitionGroupsDetail view mode, cast to int.
			viewMode = (int)Consts.ViewModes.PartitionGroupsDetail;
		}

		public override void Visit(TreeEntity context, Bshes8PartitionTreeNode node) {
			// Trails are gathered only under a LonPartitionTreeNode context. In any other context
			// the partition adds nothing, not even itself.
			if (!( context.CustomNode is LonPartitionTreeNode))
				return;
            // Scans the partition's siblings, the children of its parent tree node, for trails. A
            // Bshes8 trail whose DeviceCustomInfo has LocalPartition 3 is added when this
            // partition's Number is 3. Trails with other info types are passed over.
            foreach (System.Windows.Forms.TreeNode trail in ((System.Windows.Forms.TreeNode)node.ParentNode).Nodes) {
				if (!( trail is Bshes8TrailTreeNode))
					continue;
				DeviceCustomInfo info = ((Bshes8TrailTreeNode)trail).Info as DeviceCustomInfo;
				if (info == null)
					continue;
				if (info.LocalPartition == node.Info.Number)
					AddNewNode(context, (CustomTreeNode)trail);
			}
		}

		public override void Visit(TreeEntity context, RootTreeNode node) {
			// Root and system nodes go to SkipNode instead of being added.
			SkipNode(context, node);
		}

		public override void Visit(TreeEntity context, SystemTreeNode node) {
			SkipNode(context, node);
		}

		public override void Visit(TreeEntity context, SegmentTreeNode node) {
			AddNewNode(context, node);
		}

		public override void Visit(TreeEntity context, SegmentControlTreeNode node) {
			// This overload and the ones after it pass a one-element array naming
			// LonPartitionTreeNode, unlike the plain call for SegmentTreeNode above.
			AddNewNode(context, node, new [] { typeof(LonPartitionTreeNode) });
		}

		public override void Visit(TreeEntity context, RropTrailTreeNode node) {
			AddNewNode(context, node, new [] { typeof(LonPartitionTreeNode) });
		}

		public override void Visit(TreeEntity context, SegmentDevTreeNode node) {
			AddNewNode(context, node, new [] { typeof(LonPartitionTreeNode) });
		}

		public override void Visit(TreeEntity context, StreletcExpanderTreeNode node) {
			AddNewNode(context, node, new [] { typeof(LonPartitionTreeNode) });
		}

		public override void Visit(TreeEntity context, StreletcRouterTreeNode node) {
			AddNewNode(context, node, new [] { typeof(LonPartitionTreeNode) });
		}

		public override void Visit(TreeEntity context, BSLChildTreeNode node) {
			AddNewNode(context, node, new [] { typeof(LonPartitionTreeNode) });
		}

        public override void Visit(TreeEntity context, StreletcPartitionTreeNode node) {
			if (!( context.CustomNode is LonPartitionTreeNode))
				return;
			// Resolves the partition's related-element ids to tree nodes through the controller
			// and drops ids that have no node. The LINQ query runs lazily, once, as the loop
			// enumerates it.
			System.Collections.Generic.IEnumerable<CustomTreeNode> trails =
				node.Info.GetRelatedElementsDown().Select(x => controller.GetNode(this, x)).
				Where(node1 => node1 != null); 
			foreach (CustomTreeNode trail in trails) {
				int subInputs;
				// Only trails whose info reports no own subinputs are added. Trails with subinputs
				// are left out.
				if (!trail.Info.HasOwnSubinputs(out subInputs))
					AddNewNode(context, trail);
			}
		}

		public override void Visit(TreeEntity context, BSLPartitionTreeNode node) {
			// This guard differs from the Bshes8 and Streletc ones: any context except a
			// SegmentDevTreeNode lets the search run.
			if (context.CustomNode is SegmentDevTreeNode)
				return;
            // The foreach casts every child of the parent to CustomTreeNode, so the parent must
            // hold only such nodes. Matching compares BSLChildPlugClass.LocalPartition with the
            // partition's number.
            foreach (CustomTreeNode trail in ((System.Windows.Forms.TreeNode)node.ParentNode).Nodes) {
				if (!( trail is BSLChildTreeNode))
					continue;
				BSLChildPlugClass info = trail.Info as BSLChildPlugClass;
				if (info == null)
					continue;
				if (info.LocalPartition == node.Info.Number)
					AddNewNode(context, trail);
			}
		}

		public override void Visit(TreeEntity context, BR3PartitionTreeNode node) {
			if (context.CustomNode is SegmentDevTreeNode)
				return;
            foreach (CustomTreeNode trail in ((System.Windows.Forms.TreeNode)node.ParentNode).Nodes) {
				// Sibling BR3 partitions are passed over. Any other sibling whose Info.Number
				// equals this partition's, for example both 2, is added.
				if (trail is BR3PartitionTreeNode)
					continue;
				if (trail.Info.Number == node.Info.Number)
					AddNewNode(context, trail);
			}
		}

		public override void Visit(TreeEntity context, StartPartitionTreeNode node) {
			if (context.CustomNode is SegmentDevTreeNode)
				return;
			// Every related element that resolves to a node is added, with no further filtering by
			// partition number or subinputs.
			foreach (var tId in node.Info.GetRelatedElementsDown()) {
				var trail = (controller.GetNode(this, tId));
				if (trail == null)
					continue;
				AddNewNode(context, trail);
			}
		}

		public override void Visit(TreeEntity context, LonPartitionTreeNode node) {
			// AddNewNode's result feeds AddLinkedNodes, so the node must be added first.
			var gen = AddNewNode(context, node);
			AddLinkedNodes(gen, node);
		}

		public override string GetViewname() {
			// The title comes from the FullLonPartitionTab localization key.
			return LocString.KeyToString("FullLonPartitionTab");
		}
	}
}
