/*
 * Sets up the outputs view for one system type. DescriptionVisitor picks the display text
 * (NodeText) for segment-control, segment-device and relay-output nodes. For a relay output, the
 * text depends on how many relays its parent reports through HasOwnRelays. Visitor builds the tree
 * itself: it skips the root and segments, and adds systems and relay outputs. Segment-control
 * nodes are handled differently: they are added under the given context, or, when the context is
 * null, once under every active node found for their system.
 */
using Localization;
using Core.Common.Descriptions;
using Core.tree;
using Engine.Utils.TextGenerators;
using Engine.Controls.Common;

using TreeHolder = Telvanor.GUI.Common.TreeEnvironment.TreeHolder;
using NodesList = Telvanor.GUI.Common.TreeEnvironment.NodesList;

namespace Telvanor.GUI.Common.Visitors.Relays.BshsSystem
{
    public sealed class DescriptionVisitor : CommonDescriptionVisitor
    {
        public DescriptionVisitor(int viewMode, Engine.DataController controller)
            : base(viewMode, controller)
        {
        }

        public override void Visit(DescriptionContext e, SegmentControlTreeNode n)
        {
            // Shows the node's custom address, then the localized text for the key "МКД-8", then
            // its custom name, all in first-address form.
            e.NodeText = new FirstAddressDecorator(n.CustomAddres, LocString.KeyToString("МКД-8"), n.CustomName);
        }

        public override void Visit(DescriptionContext e, SegmentDevTreeNode n)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(n);
        }

        public override void Visit(DescriptionContext e, RelayOutputNode n)
        {
            int count;
            // HasOwnRelays returns the parent's relay count through count, and count is read only
            // when the call returns true. A missing parent, or a false result, falls through to
            // plain FirstKey text below.
            if(n.ParentNode != null && n.ParentNode.Info.HasOwnRelays(out count))
            {
                // For example, with count 3 each relay gets FirstKey text of its own. With count 1
                // the relay is shown with its parent's address, its own key and its name, so a
                // lone relay reads under the parent's address.
                e.NodeText = (count > 1) ? NodeTextGenerator.FirstKey(n) : new FirstAddressDecorator(n.ParentNode.CustomAddres, n.CustomKey, n.CustomName);
                return;
            }
            e.NodeText = NodeTextGenerator.FirstKey(n);
        }
    }

    public class Visitor : Telvanor.GUI.Common.TreeEnvironment.CommonControlVisitor
    {
        public Visitor(CommonTreeModel treeModel, NodesList nodes, Engine.DataController control, TreeHolder holder)
            : base(treeModel, nodes, control, holder)
        {
            // Marks this visitor as building the outputs configuration, unlike the
            // system-configuration visitor.
            viewMode = (int)Consts.ViewModes.OutputsConfig;
        }

        public override void Visit(TreeEnvironment.TreeEntity context, RootTreeNode node)
        {
            SkipNode(context, node);
        }

        public override void Visit(TreeEnvironment.TreeEntity context, SystemTreeNode node)
        {
            AddNewNode(context, node);
        }

        public override void Visit(TreeEnvironment.TreeEntity context, SegmentTreeNode node)
        {
            // Segments get no entry here, while systems, segment controls and relay outputs do.
            SkipNode(context, node);
        }

        public override void Visit(TreeEnvironment.TreeEntity context, SegmentControlTreeNode node)
        {
            // With no parent entry supplied, the node is added once under each entry that
            // nodes.GetNodes returns for its system GUID. An empty result adds nothing and still
            // returns.
            if (context == null)
            {
                var activeNodes = nodes.GetNodes(node.SystemGuid);

                foreach (var item in activeNodes)
                {
                    AddNewNode(item, node);
                }
                return;
            }
            // With a context, the node is added under it, and typeof(SystemTreeNode) is passed as
            // the extra argument, which no other AddNewNode call in this file uses.
            AddNewNode(context, node, typeof(SystemTreeNode));
        }

        /// <summary>
        /// Segment devices are left out of this outputs view, as are every node kind below except
        /// relay outputs.
        /// </summary>
        public override void Visit(TreeEnvironment.TreeEntity context, SegmentDevTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, StreletcExpanderTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, StreletcRouterTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, StreletcSensorTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, StreletcPartitionTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, LonPartitionTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, RelayOutputNode node)
        {
            // Relay outputs are placed directly under the context they are visited with.
            AddNewNode(context, node);
        }

        public override void Visit(TreeEnvironment.TreeEntity context, LonPartitionGroupTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, RelayGroupTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, AlertZoneTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, HWUserGroupTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, HWUserTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, Bshes8PartitionTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, Bshes8TrailTreeNode node)
        {
        }

    }

}
