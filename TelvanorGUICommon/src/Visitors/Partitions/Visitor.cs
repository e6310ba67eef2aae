/*
 * Builds the partitions view of the tree (viewMode 2) by choosing, per node type, whether an entry
 * is skipped or added under the given context. Root nodes are skipped, and system and segment
 * nodes are added plainly. Segment control, segment device, expander and router nodes are added
 * with LonPartitionTreeNode passed on to AddNewNode.
 */
using Telvanor.GUI.Common.TreeEnvironment;
using Core.tree;
using Engine.Controls.Common;
using Engine;
using Core;

namespace Telvanor.GUI.Common.Visitors.Partitions
{
    public sealed class Visitor : CommonControlVisitor
    {
        public Visitor(CommonTreeModel treeModel,
                       NodesList nodes,
                       DataController control,
                       TreeHolder holder)
            : base(treeModel, nodes, control, holder)
        {
            viewMode = 2;
        }


        public override void Visit( TreeEntity context, RootTreeNode node )
        {
            SkipNode( context, node );
        }


        public override void Visit( TreeEntity context, SystemTreeNode node )
        {
            AddNewNode( context, node );
        }


        public override void Visit( TreeEntity context, SegmentTreeNode node )
        {
            AddNewNode( context, node );
        }


        public override void Visit( TreeEntity context, SegmentControlTreeNode node )
        {
            AddNewNode( context, node, typeof ( LonPartitionTreeNode ) );
        }


        public override void Visit( TreeEntity context, SegmentDevTreeNode node )
        {
            AddNewNode( context, node, typeof ( LonPartitionTreeNode ) );
        }


        public override void Visit( TreeEntity context, StreletcExpanderTreeNode node )
        {
            AddNewNode( context, node, typeof ( LonPartitionTreeNode ) );
        }


        public override void Visit( TreeEntity context, StreletcRouterTreeNode node )
        {
            AddNewNode( context, node, typeof ( LonPartitionTreeNode ) );
        }


        public override void Visit( TreeEntity context, LonPartitionTreeNode node )
        {
            var newTreeNode = AddNewNode(context, node);
            // AddLinkedNodes receives the entry that AddNewNode returned, so it must run after the
            // add.
            AddLinkedNodes(newTreeNode, node);
        }

        #region StartSignalLineNodes
        public override void Visit(TreeEntity context, StartSigLineDevTreeNode node)
        {
            // Without a context no entry is made for this node, unlike the other Visit methods
            // here, which pass context through unchecked.
            if (context == null)
            {
             return;   
            }
            AddNewNode(context, node);
        }
        #endregion
    }
}
