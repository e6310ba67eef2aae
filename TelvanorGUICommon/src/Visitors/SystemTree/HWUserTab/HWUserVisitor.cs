/*
 * Sets up the hardware-user tab visitor, in which every Visit override has an empty body. For each
 * node type overridden here, no add, sibling or skip helper is called, so whatever the base
 * class's Visit would do for that type does not run. The view mode and the localized tab title are
 * the only behaviour it adds.
 */
using Telvanor.GUI.Common.Visitors;
using Telvanor.GUI.Common;
using Telvanor.GUI.Common.TreeEnvironment;
using Core.tree;
using Engine;
using Engine.Controls.Common;
using Localization;

namespace Telvanor.GUI.Common.Visitors.SystemTree.HWUserTab {
    class HWUserVisitor : CommonControlVisitor {
        public HWUserVisitor(CommonTreeModel treeModel,
            NodesList nodes,
            DataController control, TreeHolder holder) :
            base(treeModel, nodes, control, holder) {
            // Marks the visitor with HWUsersDetail, stored as an int in the inherited viewMode
            // field.
            viewMode = (int)Consts.ViewModes.HWUsersDetail;
        }

        /// <summary>
        /// Called for relay group nodes and returns at once, leaving the tree unchanged. Each
        /// override below behaves the same way for its own type.
        /// </summary>
        public override void Visit(TreeEntity context, RelayGroupTreeNode node) {
        }

        public override void Visit(TreeEntity context, AlertZoneTreeNode node) {
        }
        public override void Visit(TreeEntity context, HWUserGroupTreeNode node) { 
        }
        public override void Visit(TreeEntity context, HWUserTreeNode node) {
        }
        public override void Visit(TreeEntity context, Bshes8PartitionTreeNode node) {
        }
        public override void Visit(TreeEntity context, Bshes8TrailTreeNode node) { 
        }
        /// <summary>
        /// Root and system nodes are not skipped here either. No call reaches SkipNode, so nothing
        /// the base class would do on them happens.
        /// </summary>
        public override void Visit(TreeEntity context, RootTreeNode node) { 
        }
        public override void Visit(TreeEntity context, SystemTreeNode node) {
        }
        public override void Visit(TreeEntity context, SegmentTreeNode node) { 
        }
        public override void Visit(TreeEntity context, SegmentControlTreeNode node) { 
        }
        public override void Visit(TreeEntity context, SegmentDevTreeNode node) { 
        }
        public override void Visit(TreeEntity context, StreletcExpanderTreeNode node) {
        }
        public override void Visit(TreeEntity context, StreletcRouterTreeNode node) {
        }
        public override void Visit(TreeEntity context, StreletcSensorTreeNode node) {
        }
        public override void Visit(TreeEntity context, StreletcPartitionTreeNode node) {
        }
        public override void Visit(TreeEntity context, LonPartitionTreeNode node) {
        }
        /// <summary>
        /// Relay outputs, which DeviceVisitor filters by output count, get no handling at all in
        /// this view.
        /// </summary>
        public override void Visit(TreeEntity context, RelayOutputNode node) {
        }
        public override void Visit(TreeEntity context, LonPartitionGroupTreeNode node) {
        }
        public override string GetViewname() {
            // The title text comes from the HWUserTab localization key.
            return LocString.KeyToString("HWUserTab");
        }
    }
}
