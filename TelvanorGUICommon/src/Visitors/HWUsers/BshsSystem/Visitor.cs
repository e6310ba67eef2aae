/*
 * Builds the tree for the hardware-users view, with the view mode fixed in the constructor. Root,
 * system and segment nodes go through SkipNode, and SYS user groups are added directly. A segment
 * controller becomes a new entity, and the HWUserGroupTreeNode siblings found under its parent are
 * then visited with that entity as context. Users are added only beneath an existing entity.
 * Device, partition, relay, zone and Bshes8 nodes have empty overrides. The shared nodes list is
 * consulted when a group arrives without a context.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Telvanor.GUI.Common.TreeEnvironment;
using Core.tree;
using Engine;
using Engine.Controls.Common;

namespace Telvanor.GUI.Common.Visitors.HWUsers.BshsSystem {

    public sealed class Visitor : CommonControlVisitor {

        public Visitor(CommonTreeModel treeModel, NodesList nodes, DataController control, TreeHolder holder)
            : base(treeModel, nodes, control, holder) {
            // The base constructor takes no mode argument, so the mode is assigned here.
            viewMode = (int)Consts.ViewModes.HWUsersConfig;
        }

        public override void Visit(TreeEntity context, RootTreeNode node) {
            SkipNode(context, node);
        }

        public override void Visit(TreeEntity context, SystemTreeNode node) {
            SkipNode(context, node);
        }

        public override void Visit(TreeEntity context, SegmentTreeNode node) {
            SkipNode(context, node);
        }

        public override void Visit(TreeEntity context, SYSUserGroupTreeNode node) {
            AddNewNode(context, node);
        }

        public override void Visit(TreeEntity context, SegmentControlTreeNode node) {
            // The controller is added with a null context rather than the incoming one, and the
            // returned entity becomes the parent context for the groups visited below.
            TreeEntity entity = AddNewNode(null, node);
            // User groups are looked for among the controller's siblings, that is, the children of
            // its ParentNode, not among its own children; siblings of any other type are skipped.
            foreach (TreeNode childNode in node.ParentNode.Nodes) {
                if (!(childNode is HWUserGroupTreeNode)) {
                    continue;
                }
                ((HWUserGroupTreeNode)childNode).AcceptVisitor(entity, this);
            }
        }

        /// <summary>
        /// Empty overrides like this one add nothing to the view for the node kind they handle.
        /// </summary>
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

        public override void Visit(TreeEntity context, RelayOutputNode node) {

        }

        public override void Visit(TreeEntity context, LonPartitionGroupTreeNode node) {

        }

        public override void Visit(TreeEntity context, RelayGroupTreeNode node) {

        }

        public override void Visit(TreeEntity context, AlertZoneTreeNode node) {

        }

        public override void Visit(TreeEntity context, HWUserGroupTreeNode node) {
            // A null context means the group was reached outside a controller's loop. In that case
            // it is attached under every entity already registered for its segment controller, and
            // it is dropped if no controller is found or the controller is not yet in nodes.
            if(context == null) {
                SegmentControlTreeNode parentNode = controller.GetSegmentControllerNode(node.Guid);
                if(parentNode != null) {
                    if (nodes.ContainsNode(parentNode.Guid)) {
                        IEnumerable<TreeEntity> entitys = nodes.GetNodes(parentNode.Guid);
                        foreach(TreeEntity entity in entitys) {
                            AddNewNode(entity, node);
                        }
                    }
                }
                return;
            }
            AddNewNode(context, node, typeof(SegmentControlTreeNode));
        }

        public override void Visit(TreeEntity context, HWUserTreeNode node) {
            // Users without a parent entity are dropped rather than added at the top level.
            if (context == null) {
                return;
            }
            AddNewNode(context, node);
        }

        public override void Visit(TreeEntity context, Bshes8PartitionTreeNode node) {

        }

        public override void Visit(TreeEntity context, Bshes8TrailTreeNode node) {

        }
    }
}
