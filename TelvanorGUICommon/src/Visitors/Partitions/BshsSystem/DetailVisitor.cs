/*
 * Builds the partitions-configuration tree for a Bshs system by visiting each node kind. Root and
 * segment nodes go to SkipNode, while system, segment-control and segment-device nodes are added.
 * Partitions also carry their parent device and matching trails beneath them. A partition with
 * nothing related below it returns early, so neither it nor its trails are added.
 */
using System.Linq;
using Telvanor.GUI.Common.TreeEnvironment;
using Core;
using Core.tree;
using Engine;
using Engine.Controls.Common;

namespace Telvanor.GUI.Common.Visitors.Partitions.BshsSystem
{
    public sealed class DetailVisitor : CommonControlVisitor
    {
        public DetailVisitor(CommonTreeModel treeModel, NodesList nodes, DataController control, TreeHolder holder)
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
            if (context == null)
            {
                // With no context, the control node is added under every entity the nodes list
                // holds for its system GUID, so it can appear under several entries.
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
        
        public override void Visit(TreeEntity context, SegmentDevTreeNode node)
        {
            AddNewNode(context, node);
        }
        
        
        public override void Visit(TreeEntity context, Bshes8PartitionTreeNode node)
        {
            // An empty GetRelatedElementsDown result stops here, before any node is added or any
            // trail is visited.
            if (!node.Info.GetRelatedElementsDown().Any()) return;
            var newParent = AddNewNode(context, node);
            #region Set parent System Node
            // The parent device is placed under the new partition entry only when its
            // LocalPartition equals the partition Number; for example, LocalPartition 2 with
            // partition Number 2 adds it.
            if (((DeviceCustomInfo)node.ParentNode.Info).LocalPartition == node.Info.Number)
                AddNewNode(newParent, node.ParentNode, false);
            #endregion
            #region Set Trails
            // Only sibling nodes that are trails and whose DeviceCustomInfo LocalPartition matches
            // this partition are visited, with the new partition entry as their context.
            foreach (CustomTreeNode node1 in node.ParentNode.Nodes)
            {
                if (!(node1 is Bshes8TrailTreeNode)) continue;
                CustomTreeNode trailNode = node1;
                var info = trailNode.Info as DeviceCustomInfo;
                if (info != null && info.LocalPartition == node.Info.Number)
                {
                    Visit(newParent, (Bshes8TrailTreeNode)trailNode);
                }
            }   
            #endregion
        }
        
        
        public override void Visit(TreeEntity context, Bshes8TrailTreeNode node)
        {
            AddNewNode(context, node, new[] {typeof (Bshes8PartitionTreeNode)});
        }
    }
}
