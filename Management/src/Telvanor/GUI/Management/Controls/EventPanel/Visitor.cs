/*
 * Mirrors the part of the data controller's node tree reached from an event's node into a
 * caller-owned dictionary of TreeNodes keyed by Guid. Run looks up the event's node and starts a
 * visit. Each handled node kind adds a ShortClone of the controller's node once per Guid, and
 * hangs it under its parent's clone when that parent is already in the dictionary. Traversal
 * follows the controller's nodes, not the clones, and goes parent first, so links form top-down.
 * The dictionary outlives each Run, so later events attach to nodes added earlier.
 */
namespace Telvanor.GUI.Management.Controls.EventPanel
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using DataManager.Events;
    using Engine;

    using Core.tree;
    using Core.tree.Utils;

    using Localization;

    public class Visitor : IVisitor<TreeNode>
    {
        /// <summary>
        /// Shared with the caller and filled across calls; the key is the node Guid and the value
        /// is the clone added for it.
        /// </summary>
        readonly Dictionary<Guid, TreeNode> m_rootNodes;
        readonly DataController m_dataController;
        /// <summary>
        /// Gates both the descent below segments and the adding of segment control and device
        /// nodes; it starts false and no method here sets it.
        /// </summary>
        bool shouldVisitChildren = false;
        private Visitor(Dictionary<Guid, TreeNode> nodes, DataController dataController)
        {
            this.m_rootNodes = nodes;
            this.m_dataController = dataController;
        }

        /// <summary>
        /// Builds a fresh visitor for each event but reuses the caller's dictionary, so a node
        /// already added by an earlier event is not added again.
        /// </summary>
        public static void Run(Dictionary<Guid, TreeNode> nodes, DataController dataController, DataEvent e)
        {
            CustomTreeNode e2 = dataController.GetNode(null, e.Guid);
            e2.AcceptVisitor(null, new Visitor(nodes, dataController));
        }

        void IVisitor<TreeNode>.Visit(TreeNode context, RootTreeNode node)
        {
            // The ContainsKey check keeps Add from throwing on a Guid seen before; the children
            // are still visited either way, so new descendants of a known root are picked up.
            if (!m_rootNodes.ContainsKey(node.Guid))
            {
                CustomTreeNode parent = (CustomTreeNode)m_dataController.GetNode(this, node.Guid).ShortClone();
                // Root clones get a localized category caption in place of their own text.
                parent.Text = LocString.KeyToString(@"ControlMessages.eventCategory");

                m_rootNodes.Add(parent.Guid, parent);

                // A clone whose parent is not yet in the dictionary stays unlinked, and nothing
                // attaches it when that parent arrives later.
                if (m_rootNodes.ContainsKey(parent.ParentGuid))
                {
                    CustomTreeNode p = (CustomTreeNode) m_rootNodes[parent.ParentGuid];
                    p.Nodes.Add(parent);
                }	
            }
            // Iterates the controller's children, not the clone's; the foreach cast requires each
            // child to be a CustomTreeNode.
            foreach (CustomTreeNode n in node.Nodes)//Childs can be of any kind
            {
                n.AcceptVisitor(context, this);
            }
        }

        void IVisitor<TreeNode>.Visit(TreeNode context, SystemTreeNode node)
        {
            AddAndContinue(context, node);
        }
        void IVisitor<TreeNode>.Visit(TreeNode context, SegmentTreeNode node)
        {          
            if (!m_rootNodes.ContainsKey(node.Guid))
            {
                CustomTreeNode parent = (CustomTreeNode)m_dataController.GetNode(this, node.Guid).ShortClone();

                m_rootNodes.Add(parent.Guid, parent);

                if (m_rootNodes.ContainsKey(parent.ParentGuid))
                {
                    CustomTreeNode p = (CustomTreeNode)m_rootNodes[parent.ParentGuid];
                    p.Nodes.Add(parent);
                }	
            }
            if (shouldVisitChildren)
            {
                AddAndContinue(context, node);
            }            
        }
        void IVisitor<TreeNode>.Visit(TreeNode context, SegmentControlTreeNode node)
        {

            if (!m_rootNodes.ContainsKey(node.Guid) && shouldVisitChildren)
            {
                CustomTreeNode parent = (CustomTreeNode)m_dataController.GetNode(this, node.Guid).ShortClone();

                m_rootNodes.Add(parent.Guid, parent);

                if (m_rootNodes.ContainsKey(parent.ParentGuid))
                {
                    CustomTreeNode p = (CustomTreeNode)m_rootNodes[parent.ParentGuid];
                    p.Nodes.Add(parent);
                }
            }
        }
        void IVisitor<TreeNode>.Visit(TreeNode context, SegmentDevTreeNode node)
        {

            if (!m_rootNodes.ContainsKey(node.Guid) && shouldVisitChildren)
            {
                CustomTreeNode parent = (CustomTreeNode)m_dataController.GetNode(this, node.Guid).ShortClone();

                m_rootNodes.Add(parent.Guid, parent);

                if (m_rootNodes.ContainsKey(parent.ParentGuid))
                {
                    CustomTreeNode p = (CustomTreeNode)m_rootNodes[parent.ParentGuid];
                    p.Nodes.Add(parent);
                }	
            }
        }

        /// <summary>
        /// Shared path for system nodes and, when the flag allows, segments. It adds the node once,
        /// links it under its parent's clone and also sets ParentNode, which the other visit
        /// methods do not, then visits every child. Example: an event on system S whose root R was
        /// added earlier puts S's clone under R's clone, then visits S's children; a segment child
        /// is added under S's clone but is not descended into.
        /// </summary>
        private void AddAndContinue(TreeNode context, CustomTreeNode node)
        {
            if (!m_rootNodes.ContainsKey(node.Guid))
            {
                CustomTreeNode parent = (CustomTreeNode)m_dataController.GetNode(this, node.Guid).ShortClone();
                m_rootNodes.Add(parent.Guid, parent);
                if (m_rootNodes.ContainsKey(parent.ParentGuid))
                {
                    CustomTreeNode p = (CustomTreeNode)m_rootNodes[parent.ParentGuid];
                    p.Nodes.Add(parent);
                    parent.ParentNode = p;
                }				
            }
            else
            { 
                var curnode = (CustomTreeNode)m_rootNodes[node.Guid];
            }
            foreach (CustomTreeNode n in node.Nodes)//Childs can be of any kind
            {
                n.AcceptVisitor(context, this);
            }
        }
        #region IVisitor<TreeNode> Members

        /// <summary>
        /// Every other node kind is ignored: nothing is added and its children are not visited, so
        /// the walk stops at these nodes.
        /// </summary>
        public void Visit(TreeNode context, StreletcExpanderTreeNode node)
        {
        }

        public void Visit(TreeNode context, RropTrailTreeNode node)
        {
        }

        public void Visit(TreeNode context, StreletcRouterTreeNode node)
        {
        }

        public void Visit(TreeNode context, StreletcSensorTreeNode node)
        {
        }

        public void Visit(TreeNode context, StreletcTrailTreeNode node)
        {
        }

        public void Visit(TreeNode context, StreletcPartitionTreeNode node)
        {
        }

        public void Visit(TreeNode context, LonPartitionTreeNode node)
        {
        }

        public void Visit(TreeNode context, RelayOutputNode node)
        {
        }

        public void Visit(TreeNode context, LonPartitionGroupTreeNode node)
        {
        }

        public void Visit(TreeNode context, GlobalPartitionGroupTreeNode node)
        {
        }

        public void Visit(TreeNode context, RelayGroupTreeNode node)
        {
        }
            
       public void Visit(TreeNode context, AlertZoneTreeNode node)
       {
       }

       public void Visit(TreeNode context, HWUserGroupTreeNode node)
       {
       }

       public void Visit(TreeNode context, HWUserTreeNode node)
       {
       }

       public void Visit(TreeNode context, Bshes8PartitionTreeNode node)
       {
       }

       public void Visit(TreeNode context, Bshes8TrailTreeNode node)
       {
       }

       public void Visit(TreeNode context, BSLChildTreeNode node)
       {
       }

       public void Visit(TreeNode context, BSLPartitionTreeNode node)
       {
       }

       public void Visit(TreeNode context, BR3PartitionTreeNode node)
       {
       }

       public void Visit(TreeNode context, BR3TrailTreeNode node)
       {
       }

       public void Visit(TreeNode context, BR3RelayNode node)
       {
       }

       public void Visit(TreeNode context, StartPartitionTreeNode node)
       {
       }

       public void Visit(TreeNode context, StartTrailTreeNode node)
       {
       }

       public void Visit(TreeNode context, StartSigLineDevTreeNode node)
       {
       }

       public void Visit(TreeNode context, StartRelayNode node)
       {
       }

       public void Visit(TreeNode context, ExtinguisherZoneTreeNode node)
       {
       }

       public void Visit(TreeNode context, SYSUserGroupTreeNode node)
       {
       }
       
       public void Visit(TreeNode context, StrelecRROPAlertRelay node)
       {
       }       
       
       public void Visit(TreeNode context, LineS1TreeNode node)
       {
       }
        #endregion
    }
}
