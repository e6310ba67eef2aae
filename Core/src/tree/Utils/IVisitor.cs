/*
 * Visitor over tree nodes: IVisitor<T> has 34 Visit overloads, one per listed node type, each
 * taking a context of type T. Overload resolution on the node's static type picks the method, and
 * every implementer must provide all 34. IVisitorRun adds Run, which receives nodes in a
 * Guid-keyed dictionary plus one node id.
 */
using System;

namespace Core.tree.Utils
{
    public interface IVisitorRun<TContext, TNode> : IVisitor<TContext>
    {
        void Run(System.Collections.Generic.Dictionary<Guid, TNode> nodes, Guid nodeId);
    }

    public interface IVisitor<T>
    {
        /// <summary>
        /// Adding a node type means adding an overload here and in every implementation; a node
        /// passed as a base type such as CustomTreeNode matches none of these overloads and fails
        /// to compile.
        /// </summary>
        void Visit(T context, RootTreeNode node);
        void Visit(T context, SystemTreeNode node);
        void Visit(T context, SegmentTreeNode node);
        void Visit(T context, SegmentControlTreeNode node);
        void Visit(T context, SegmentDevTreeNode node);
        void Visit(T context, StreletcExpanderTreeNode node);
        void Visit(T context, RropTrailTreeNode node);
        void Visit(T context, StreletcRouterTreeNode node);
        void Visit(T context, StreletcSensorTreeNode node);
        void Visit(T context, StreletcTrailTreeNode node);
        void Visit(T context, StreletcPartitionTreeNode node);

		void Visit(T context, LonPartitionTreeNode node);
		void Visit(T context, RelayOutputNode node);
		void Visit(T context, LonPartitionGroupTreeNode node);
		void Visit(T context, GlobalPartitionGroupTreeNode node);
		void Visit(T context, RelayGroupTreeNode node);
		void Visit(T context, AlertZoneTreeNode node);

		void Visit(T context, HWUserGroupTreeNode node);
		void Visit(T context, HWUserTreeNode node);
        void Visit(T context, SYSUserGroupTreeNode node);

		void Visit(T context, Bshes8PartitionTreeNode node);
		void Visit(T context, Bshes8TrailTreeNode node);
		void Visit(T context, BSLChildTreeNode node);
		void Visit(T context, BSLPartitionTreeNode node);
		void Visit(T context, BR3PartitionTreeNode node);
		void Visit(T context, BR3TrailTreeNode node);
		void Visit(T context, BR3RelayNode node);
		void Visit(T context, StartPartitionTreeNode node);
		void Visit(T context, StartTrailTreeNode node);
		void Visit(T context, StartSigLineDevTreeNode node);
		void Visit(T context, StartRelayNode node);
		void Visit(T context, ExtinguisherZoneTreeNode node);
		void Visit(T context, StrelecRROPAlertRelay node);
		void Visit(T context, LineS1TreeNode node);
    }
}
