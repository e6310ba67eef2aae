/*
 * Builds the system-configuration view of the device tree by visiting each node kind and choosing
 * whether to place it. The root node is skipped. System, segment, segment-control and
 * segment-device nodes are added through the base class's AddNewNode, with the incoming context
 * passed straight through. The remaining overridden node kinds have empty bodies, so this view
 * neither adds nor skips them. The constructor fixes viewMode once, and no visit method changes
 * it.
 */
namespace Telvanor.GUI.Common.Visitors.PropertiesForm
{
    public class Visitor : TreeEnvironment.CommonControlVisitor
    {
        public Visitor(Engine.Controls.Common.CommonTreeModel treeModel, TreeEnvironment.NodesList nodes, Engine.DataController control, TreeEnvironment.TreeHolder holder)
            : base(treeModel, nodes, control, holder)
        {
            // Overwrites the mode after the base constructor has run, so this value, not any base
            // default, is what the visitor holds afterwards.
            viewMode = (int)Consts.ViewModes.SystemConfig;
        }

        public override void Visit(TreeEnvironment.TreeEntity context, Core.tree.RootTreeNode node)
        {
            // The root gets no entry of its own here; SkipNode receives the same context the visit
            // was called with.
            SkipNode(context, node);
        }

        public override void Visit(TreeEnvironment.TreeEntity context, Core.tree.SystemTreeNode node)
        {
            AddNewNode(context, node);
        }

        public override void Visit(TreeEnvironment.TreeEntity context, Core.tree.SegmentTreeNode node)
        {
            AddNewNode(context, node);
        }

        public override void Visit(TreeEnvironment.TreeEntity context, Core.tree.SegmentControlTreeNode node)
        {
            AddNewNode(context, node);
        }

        public override void Visit(TreeEnvironment.TreeEntity context, Core.tree.SegmentDevTreeNode node)
        {
            AddNewNode(context, node);
        }

        /// <summary>
        /// From here down every override is empty, so expanders, routers, sensors, partitions,
        /// relays, groups, zones, users and trails get neither AddNewNode nor SkipNode in this
        /// view.
        /// </summary>
        public override void Visit(TreeEnvironment.TreeEntity context, Core.tree.StreletcExpanderTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, Core.tree.StreletcRouterTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, Core.tree.StreletcSensorTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, Core.tree.StreletcPartitionTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, Core.tree.LonPartitionTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, Core.tree.RelayOutputNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, Core.tree.LonPartitionGroupTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, Core.tree.RelayGroupTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, Core.tree.AlertZoneTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, Core.tree.HWUserGroupTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, Core.tree.HWUserTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, Core.tree.Bshes8PartitionTreeNode node)
        {
        }

        public override void Visit(TreeEnvironment.TreeEntity context, Core.tree.Bshes8TrailTreeNode node)
        {
        }
    }
}
