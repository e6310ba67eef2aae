/*
 * Builds the partitions-configuration tree for a Bshs system and handles root, system, segment and
 * segment-control nodes the same way DetailVisitor does. Partitions are added without their parent
 * device or trails. Segment-device and trail node kinds are not overridden here.
 */
using System.Linq;
using Telvanor.GUI.Common.TreeEnvironment;
using Core.tree;
using Engine;
using Engine.Controls.Common;

namespace Telvanor.GUI.Common.Visitors.Partitions.BshsSystem
{
    public sealed class Visitor : CommonControlVisitor
    {
        public Visitor(CommonTreeModel treeModel, NodesList nodes, DataController control, TreeHolder holder)
            : base(treeModel, nodes, control, holder)
        {
            viewMode = (int)Consts.ViewModes.PartitionsConfig;
        }
        
        public override void Visit(TreeEntity context, RootTreeNode node)
        {
            SkipNode(context, node);
        }
        
        public override void Visit(TreeEntity context, SystemTreeNode node)
        {
            AddNewNode(context, node);
        }
        
        public override void Visit(TreeEntity context, SegmentTreeNode node)
        {
            SkipNode(context, node);
        }
        
        public override void Visit(TreeEntity context, SegmentControlTreeNode node)
        {
            #region Set Parental System Nodes
            // With no context, the control node is added under every entity registered for its
            // system GUID.
            if (context == null)
            {
                var entities = nodes.GetNodes(node.SystemGuid);
                foreach (var entity in entities)
                {
                    AddNewNode(entity, node);
                }
            }
            else
            {
                AddNewNode(context, node, typeof(SystemTreeNode));
            }
            #endregion
        }
        
        public override void Visit(TreeEntity context, Bshes8PartitionTreeNode node)
        {
            // A partition is added only if it has related elements below it; otherwise it is left
            // out of the tree.
            if (node.Info.GetRelatedElementsDown().Any())
                AddNewNode(context,node);
        }
        
        
    }
}
