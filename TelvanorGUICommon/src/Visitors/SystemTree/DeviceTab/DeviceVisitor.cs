/*
 * Builds the device tab of the system tree: each Visit override decides, for one node type,
 * whether the base visitor's AddNewNode, AddNewSibling or SkipNode is called with the current
 * context. Node types without an override here run the base class's own Visit. GetViewname
 * supplies the tab's localized title.
 */
using Telvanor.GUI.Common;
using Telvanor.GUI.Common.TreeEnvironment;
using Core;
using Core.DeviceTypes;
using Core.tree;
using Engine;
using Engine.Controls.Common;
using Localization;

namespace Telvanor.GUI.Common.Visitors.SystemTree.DeviceTab {
	public class DeviceVisitor : CommonControlVisitor {
		public DeviceVisitor(CommonTreeModel treeModel, 
			NodesList nodes, 
			DataController control, TreeHolder holder) : 
			base(treeModel, nodes, control, holder) { 
			// Tags this visitor with the SystemDetail view mode. The enum value is stored as an
			// int in the viewMode field inherited from the base class.
			viewMode = (int)Consts.ViewModes.SystemDetail;
		}

		public override void Visit(TreeEntity context, SegmentControlTreeNode node) {
			AddNewNode(context, node);
		}

		public override void Visit(TreeEntity context, SegmentDevTreeNode node) {
			AddNewNode(context, node);
		}

		public override void Visit(TreeEntity context, StreletcExpanderTreeNode node) {
			// Expanders numbered 0 go to SkipNode. Any other number, for example 1, goes through
			// AddNewSibling rather than AddNewNode.
			if (node.Info.Number == 0) {
				SkipNode(context, node);
			} else {
				AddNewSibling(context, node);
			}
		}

		public override void Visit(TreeEntity context, RropTrailTreeNode node) {
			AddNewNode(context, node);
		}

		public override void Visit(TreeEntity context, StreletcRouterTreeNode node) {
			AddNewSibling(context, node);
		}

		public override void Visit(TreeEntity context, StreletcSensorTreeNode node) {
			AddNewNode(context, node);
		}

		public override void Visit(TreeEntity context, StreletcTrailTreeNode node) {
			AddNewNode(context, node);
		}

		public override void Visit(TreeEntity context, RelayOutputNode node) {
			// A relay output is added only under a SegmentDevTreeNode context whose device reports
			// its own relays with more than one output. With 2 outputs it is added. With 1 output,
			// or no own relays, it is dropped. A null context or null custom node adds nothing.
			if (context != null && 
				context.CustomNode != null && 
				context.CustomNode is SegmentDevTreeNode) {
				int outputs;
				if (context.CustomNode.Info.HasOwnRelays(out outputs) && outputs > 1) {
					AddNewNode(context, node);
				}
			}
		}

		public override void Visit(TreeEntity context, Bshes8TrailTreeNode node) {
			AddNewNode(context, node);
		}

		public override void Visit(TreeEntity context, BSLChildTreeNode node) {
			AddNewNode(context, node);
		}

		public override void Visit(TreeEntity context, BR3TrailTreeNode node) {
			AddNewNode(context, node);
		}

		public override void Visit(TreeEntity context, BR3RelayNode node) {
			// Unlike the plain AddNewNode calls, this passes a one-element type array naming
			// SegmentDevTreeNode to the overload. StartRelayNode uses the same form.
			AddNewNode(context, node, new [] { typeof(SegmentDevTreeNode) });
		}

		public override void Visit(TreeEntity context, StartTrailTreeNode node) {
			AddNewNode(context, node);
		}

		public override void Visit(TreeEntity context, StartSigLineDevTreeNode node) {
			AddNewNode(context, node);
		}

		public override void Visit(TreeEntity context, StartRelayNode node) {
			AddNewNode(context, node, new [] { typeof(SegmentDevTreeNode) });
		}

		public override void Visit(TreeEntity context, LineS1TreeNode node) {
			AddNewNode(context, node);
		}

		public override string GetViewname() {
			// Looks up the tab title by the DeviceTab localization key.
			return LocString.KeyToString("DeviceTab");
		}
	}
}
