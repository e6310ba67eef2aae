/*
 * Walks a device tree and gathers segment control and segment device nodes into the LegacyNode
 * passed as data. Root, system and segment nodes are containers: each is handed to
 * HelperWithChildren and adds nothing itself. Every other node type has an empty overload, so it
 * is neither collected nor descended into here. The result depends on the visit reaching the
 * segment-level nodes through the container overloads.
 */
using Core.tree;
using Core.tree.Utils;

namespace Commands.Reports
{
	internal sealed partial class LegacyNodeVisitor : IVisitor<LegacyNode>
	{
		public LegacyNodeVisitor(LegacyNode instance)
		{
			this.legacyNode = instance;
		}

		public void Visit(LegacyNode data, RootTreeNode item)
		{
			this.HelperWithChildren(item);
		}

		public void Visit(LegacyNode data, SystemTreeNode item)
		{
			this.HelperWithChildren(item);
		}

		public void Visit(LegacyNode data, SegmentTreeNode item)
		{
			this.HelperWithChildren(item);
		}

		/// <summary>
		/// The leaf node is added to the data accumulator; because LegacyNode keeps a plain list, a
		/// node visited twice appears twice.
		/// </summary>
		public void Visit(LegacyNode data, SegmentControlTreeNode item)
		{
			data.AddNode(item);
		}

		public void Visit(LegacyNode data, SegmentDevTreeNode item)
		{
			data.AddNode(item);
		}

		/// <summary>
		/// From here to the end, each overload does nothing, so these node types and anything
		/// beneath them stay out of the collected set.
		/// </summary>
		public void Visit(LegacyNode data, StreletcExpanderTreeNode item)
		{
		}

		public void Visit(LegacyNode data, RropTrailTreeNode item)
		{
		}

		public void Visit(LegacyNode data, StreletcRouterTreeNode item)
		{
		}

		public void Visit(LegacyNode data, StreletcSensorTreeNode doc)
		{
		}

		public void Visit(LegacyNode data, StreletcTrailTreeNode item)
		{
		}

		public void Visit(LegacyNode data, StreletcPartitionTreeNode item)
		{
		}

		public void Visit(LegacyNode data, LonPartitionTreeNode item)
		{
		}

		public void Visit(LegacyNode data, RelayOutputNode item)
		{
		}

		public void Visit(LegacyNode data, LonPartitionGroupTreeNode item)
		{
		}

		public void Visit(LegacyNode data, GlobalPartitionGroupTreeNode item)
		{
		}

		public void Visit(LegacyNode data, RelayGroupTreeNode item)
		{
		}

		public void Visit(LegacyNode data, AlertZoneTreeNode item)
		{
		}

		public void Visit(LegacyNode data, HWUserGroupTreeNode item)
		{
		}

		public void Visit(LegacyNode data, HWUserTreeNode item)
		{
		}

		public void Visit(LegacyNode data, Bshes8PartitionTreeNode item)
		{
		}

		public void Visit(LegacyNode date, Bshes8TrailTreeNode item)
		{
		}

		public void Visit(LegacyNode data, BSLChildTreeNode item)
		{
		}

		public void Visit(LegacyNode data, BSLPartitionTreeNode item)
		{
		}

		public void Visit(LegacyNode date, BR3PartitionTreeNode item)
		{
		}

		public void Visit(LegacyNode date, BR3TrailTreeNode item)
		{
		}

		public void Visit(LegacyNode date, BR3RelayNode item)
		{
		}

		public void Visit(LegacyNode data, StartPartitionTreeNode item)
		{
		}

		public void Visit(LegacyNode data, StartTrailTreeNode item)
		{
		}

		public void Visit(LegacyNode data, StartSigLineDevTreeNode item)
		{
		}

		public void Visit(LegacyNode data, StartRelayNode item)
		{
		}

		public void Visit(LegacyNode data, ExtinguisherZoneTreeNode item)
		{
		}

		public void Visit(LegacyNode data, SYSUserGroupTreeNode item)
		{
		}

		public void Visit(LegacyNode data, StrelecRROPAlertRelay item)
		{
		}

		public void Visit(LegacyNode data, LineS1TreeNode item)
		{
		}

		/// <summary>
		/// The LegacyNode supplied at construction, fixed for the visitor's lifetime.
		/// </summary>
		private readonly LegacyNode legacyNode;
	}
}
