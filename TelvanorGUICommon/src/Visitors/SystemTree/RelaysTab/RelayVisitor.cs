/*
 * Builds the relays view of the system tree and supplies the node text shown in it. RelayVisitor
 * picks add, skip or leave out for each node type. Most of these choices need a partition number
 * above 0 and a HasOwnRelays check, whose out type sends low types to SkipNode.
 * RelayVisitorDescriptionVisitor sets NodeText. Relays whose parent reports own relays of type at
 * most 1 get text built from the parent's address.
 */
using Telvanor.GUI.Common.TreeEnvironment;
using Core.tree;
using System.Windows.Forms;
using Engine.Controls.Common;
using Core;
using Localization;

namespace Telvanor.GUI.Common.Visitors.SystemTree.RelaysTab
{
	class RelayVisitor : CommonControlVisitor
	{
		public RelayVisitor(CommonTreeModel treeModel, NodesList selectedNode, Engine.DataController dataController, TreeHolder treeHolder)
			: base(treeModel, selectedNode, dataController, treeHolder)
		{
			// Tags this visitor with the outputs detail view mode.
			viewMode = (int)Consts.ViewModes.OutputsDetail;
		}

		public override void Visit(TreeEntity entity, RootTreeNode node)
		{
			SkipNode(entity, node);
		}

		public override void Visit(TreeEntity entity, SystemTreeNode node)
		{
			SkipNode(entity, node);
		}

		public override void Visit(TreeEntity entity, SegmentTreeNode node)
		{
			AddNewNode(entity, node);
		}

		public override void Visit(TreeEntity entity, SegmentControlTreeNode node)
		{
			// Controls with a partition number of 0 or less are left out.
			if (node.GetDeviceInfo().PartitionNumber > 0)
				AddNewNode(entity, node);
		}

		/// <summary>
		/// uzel je navzhru oteveren kdyz ma primo certain typ deti, protoze pak se k nemu
		/// hlasi ten je zetu vetev. drive pustalo moc uzlu nahoru
		/// </summary>
		bool NodeHasRelayLeafs(SegmentDevTreeNode pn)
		{
			// Only the bool result matters here, so the out type is discarded. The scan checks
			// direct children only and returns on the first one that reports its own relays.
			int type;

			foreach (CustomTreeNode cn in pn.Nodes)
			{
				if (cn.Info.HasOwnRelays(out type))
				{
					return true;
				}
			}

			return false;
		}

		public override void Visit(TreeEntity entity, SegmentDevTreeNode node)
		{
			// Starts at 0 because HasOwnRelays is not called when the partition number is 0 or
			// less. A device admitted only through NodeHasRelayLeafs therefore keeps type 0 and is
			// added, not skipped.
			int type = 0;

			if ((node.GetDeviceInfo().PartitionNumber > 0 && node.Info.HasOwnRelays(out type)) || NodeHasRelayLeafs(node))
			{
				// Own relays of type 1 send the device to SkipNode instead of adding it.
				if (type == 1)
				{
					SkipNode(entity, node);
					return;
				}

				AddNewNode(entity, node);
			}
		}

		public override void Visit(TreeEntity entity, StreletcExpanderTreeNode node)
		{
			// With no partition of its own, the expander is still added when a
			// StreletcPartitionTreeNode child has a LonPartition above 0. The loop stops at the
			// first such child.
			bool add = node.GetDeviceInfo().PartitionNumber > 0;
			TreeNode pn = null;

			if (!add)
			{
				foreach (TreeNode pn2 in node.Nodes)
				{
					if (pn2 is StreletcPartitionTreeNode)
					{
						pn = pn2;
						add |= ((StreletcPartitionTreeNode)pn).PartitionInfo.LonPartition > 0;
					}

					if (add) break;
				}
			}
			if (add)
				AddNewNode(entity, node);
		}

		public override void Visit(TreeEntity entity, StreletcSensorTreeNode node)
		{
			// Sensors need a positive partition and their own relays. Type 1 or lower goes to
			// SkipNode, and higher types are added, so type 2 is added.
			if (node.GetDeviceInfo().PartitionNumber <= 0) return;

			int type;
			if (!node.Info.HasOwnRelays(out type)) return;

			if (type <= 1)
			{
				SkipNode(entity, node);
			}
			else
			{
				AddNewNode(entity, node);
			}
		}

		public override void Visit(TreeEntity entity, BSLChildTreeNode node)
		{
			int type;
			// Same rule as for sensors: a positive partition and own relays are required, type 1
			// or lower is skipped and higher types are added.
			if (node.GetDeviceInfo().PartitionNumber <= 0) return;

			if (!node.Info.HasOwnRelays(out type)) return;

			if (type <= 1)
			{
				SkipNode(entity, node);
			}
			else
			{
				AddNewNode(entity, node);
			}
		}

		public override void Visit(TreeEntity entity, RelayOutputNode node)
		{
			// Relay outputs are added only when their relay info has a partition number above 0.
			if (node.GetRelayInfo().PartitionNumber > 0)
				AddNewNode(entity, node);
		}

		public override void Visit(TreeEntity entity, BR3RelayNode node)
		{
			// BR3 and start relays are always added, with no partition check.
			AddNewNode(entity, node);
		}

		public override void Visit(TreeEntity entity, StartRelayNode node)
		{
			AddNewNode(entity, node);
		}

		public override string GetViewname()
		{
			return LocString.KeyToString("TREE_MODE_RELAYS");
		}
	}



	/// <summary>
	/// Gives nodes of the relays view their text. Each overload here replaces NodeText for its node
	/// type.
	/// </summary>
	sealed class RelayVisitorDescriptionVisitor : Engine.Controls.Common.CommonDescriptionVisitor
	{
		public RelayVisitorDescriptionVisitor(int viewMode, Engine.DataController controller)
			: base(viewMode, controller)
		{
		}

		public override void Visit(Core.Common.Descriptions.DescriptionContext e, SegmentControlTreeNode node)
		{
			// Controls and devices show their first address.
			e.NodeText = Engine.Utils.TextGenerators.NodeTextGenerator.FirstAddress(node);
		}

		public override void Visit(Core.Common.Descriptions.DescriptionContext e, SegmentDevTreeNode node)
		{
			e.NodeText = Engine.Utils.TextGenerators.NodeTextGenerator.FirstAddress(node);
		}

		public override void Visit(Core.Common.Descriptions.DescriptionContext e, RelayOutputNode node)
		{
			// With no parent, or a parent whose own-relays type is above 1, the relay falls back
			// to its own first key. Otherwise the text combines the parent's address with the
			// relay's key and name.
			if (((CustomTreeNode)node).ParentNode != null && ((CustomTreeNode)node).ParentNode.Info.HasOwnRelays(out int partit) && partit <= 1)
				e.NodeText = new Engine.Utils.TextGenerators.CustomStaticDecorator(((CustomTreeNode)node).ParentNode.CustomAddres, node.CustomKey, node.CustomName,
					Engine.Utils.TextGenerators.CustomStaticDecorator.Style.FirstKey,
					Engine.Utils.TextGenerators.CustomStaticDecorator.StaticMember.Number);
			else
				e.NodeText = Engine.Utils.TextGenerators.NodeTextGenerator.FirstKey(node);
		}

		public override void Visit(Core.Common.Descriptions.DescriptionContext e, BR3RelayNode node)
		{
			// Unlike relay outputs, a BR3 relay under a low-type parent also takes its key from
			// the parent, not from itself.
			if (((CustomTreeNode)node).ParentNode != null && ((CustomTreeNode)node).ParentNode.Info.HasOwnRelays(out int partit) && partit <= 1)
				e.NodeText = new Engine.Utils.TextGenerators.CustomStaticDecorator(((CustomTreeNode)node).ParentNode.CustomAddres, ((CustomTreeNode)node).ParentNode.CustomKey, node.CustomName,
					Engine.Utils.TextGenerators.CustomStaticDecorator.Style.FirstKey,
					Engine.Utils.TextGenerators.CustomStaticDecorator.StaticMember.Number);
			else
				e.NodeText = Engine.Utils.TextGenerators.NodeTextGenerator.FirstKey(node);
		}


		/// <summary>
		/// start partition number based text generators and decorators
		/// </summary>
		public override void Visit(Core.Common.Descriptions.DescriptionContext e, StartRelayNode node)
		{
			// Numbers up to 4 use the node's own address. 5 shows only key and name. 6 to 8 use
			// the number minus 5 as the address, so 7 shows "2". Above 8, NodeText is left
			// unchanged.
			if (node.Info.Number <= 4)
			{
				e.NodeText = new Engine.Utils.TextGenerators.StaticFirstKeyDecorator(node.CustomAddres, node.CustomKey, node.CustomName);
				return;
			}

			if (node.Info.Number == 5)
			{
				e.NodeText = new Engine.Utils.TextGenerators.OnlyKeyDecorator(node.CustomKey, node.CustomName);
				return;
			}

			if (node.Info.Number > 5 && node.Info.Number <= 8)
			{
				e.NodeText = new Engine.Utils.TextGenerators.StaticFirstKeyDecorator((node.Info.Number - 5).ToString(), node.CustomKey, node.CustomName);
				return;
			}
		}
	}
}
