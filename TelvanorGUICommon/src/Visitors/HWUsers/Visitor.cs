/*
 * Builds the tree for the HWUsersConfig view mode by visiting each node type: the root goes to
 * SkipNode, and system, SYS user-group, segment and HW user-group nodes are added. HW user nodes
 * are added only when their context's custom node is a user group.
 */
using Aga.Controls.Tree;
using Engine.Controls.Common;
using Telvanor.GUI.Common.TreeEnvironment;
using Core.tree;
using Localization;

namespace Telvanor.GUI.Common.Visitors.HWUsers
{
    public sealed class Visitor : CommonControlVisitor
    {
        public Visitor(CommonTreeModel treeModel, NodesList nodes,
            Engine.DataController control, TreeHolder holder) 
            : base(treeModel, nodes, control, holder)
        {
            // The view mode is fixed in the constructor, so this visitor always builds for
            // HWUsersConfig.
            this.viewMode = (int)Consts.ViewModes.HWUsersConfig;
        }

        public override void Visit(TreeEntity context, RootTreeNode node)
        {
            this.SkipNode(context, node);
        }

        public override void Visit(TreeEntity context, SystemTreeNode node)
        {
            this.AddNewNode(context, node);
        }

        public override void Visit(TreeEntity context, SYSUserGroupTreeNode node)
        {
            this.AddNewNode(context, node);
        }

        public override void Visit(TreeEntity context, SegmentTreeNode node)
        {
            this.AddNewNode(context, node);
        }

        public override void Visit(TreeEntity context, HWUserGroupTreeNode node)
        {
            this.AddNewNode(context, node);
        }

        public override void Visit(TreeEntity context, HWUserTreeNode node)
        {
            // A user node is added only when the context and its CustomNode are both present and
            // that node is an HW or SYS user group. For example, a user met with a segment as its
            // context node is not added.
            if (context != null && context.CustomNode != null)
                if (context.CustomNode is HWUserGroupTreeNode ||
                    context.CustomNode is SYSUserGroupTreeNode)
                    this.AddNewNode(context, node);
        }
    }
}
