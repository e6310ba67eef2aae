/*
 * Decides, per node type, what a relay-focused visitor contributes to a tree, using the overloaded
 * Visit overrides inherited from CommonControlVisitor. Root, system and segment nodes go to
 * SkipNode, segment-control and relay-output nodes go to AddNewNode, and the remaining overridden
 * node types have empty bodies. The constructor passes every dependency straight to the base
 * class, so the tree model, node list, controller and holder are shared with the base behaviour.
 */
using System;
using Telvanor.GUI.Common.TreeEnvironment;
using Core.tree;
using Engine.Controls.Common;

namespace Telvanor.GUI.Common.Visitors.Relays.MshsSystem
{
    public class Visitor : CommonControlVisitor
    {
        /// <summary>
        /// Sets viewMode to 4 after the base constructor has run, so this value replaces whatever
        /// the base assigned.
        /// </summary>
        public Visitor(CommonTreeModel treeModel, NodesList nodes,
                       Engine.DataController control, TreeHolder holder)
            : base(treeModel, nodes, control, holder)
        { viewMode = 4; }
        public override void Visit(TreeEntity context, RootTreeNode node)
        { SkipNode(context, node); }
        public override void Visit(TreeEntity context, SystemTreeNode node)
        { SkipNode(context, node); }
        public override void Visit(TreeEntity context, SegmentTreeNode node)
           { SkipNode(context, node); }
        /// <summary>
        /// With a non-null context, the call also passes a one-element array holding
        /// typeof(SystemTreeNode). With a null context, the shorter AddNewNode overload is used
        /// instead.
        /// </summary>
        public override void Visit(TreeEntity context,
                                              SegmentControlTreeNode node)
        { if (context != null) AddNewNode(context, node, new Type[] { typeof(SystemTreeNode) });
                else AddNewNode(context, node);
        }
                                              
        /// <summary>
        /// These empty overrides make visiting any of these node types a no-op in this visitor.
        /// </summary>
        public override void Visit(TreeEntity context, SegmentDevTreeNode node) { }
        public override void Visit(TreeEntity context,
                                              StreletcExpanderTreeNode node) { }
        public override void Visit(TreeEntity context,
                                              StreletcRouterTreeNode node) { }
        public override void Visit(TreeEntity context, 
                                              StreletcSensorTreeNode node) { }
        public override void Visit(TreeEntity context,
                                              StreletcPartitionTreeNode node) { }
        public override void Visit(TreeEntity context,
                                              LonPartitionTreeNode node) { }
        /// <summary>
        /// Relay output nodes go to AddNewNode whatever the context, null included, and never with
        /// a type array.
        /// </summary>
        public override void Visit(TreeEntity context, 
                                              RelayOutputNode node)
        { AddNewNode(context, node); }
        public override void Visit(TreeEntity context,
                                              LonPartitionGroupTreeNode node) { }
        public override void Visit(TreeEntity context, 
                                              RelayGroupTreeNode node) { }
        public override void Visit(TreeEntity context, 
                                              AlertZoneTreeNode node) { }
        public override void Visit(TreeEntity context, 
                                              HWUserGroupTreeNode node) { }
        public override void Visit(TreeEntity context, HWUserTreeNode node) { }
        public override void Visit(TreeEntity context,
                                              Bshes8PartitionTreeNode node) { }
        public override void Visit(TreeEntity context, Bshes8TrailTreeNode node) { }
    }
}
