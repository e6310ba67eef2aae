/*
 * Builds the BshsSystem properties-form tree (viewMode 1), adding entries only for systems,
 * segment control and segment device nodes, and Bshes8 trails. Root and segment nodes are skipped,
 * and the other listed node types have empty overrides, so this visitor adds nothing for them.
 * Control and device nodes may arrive without a context. In that case they are placed under every
 * tree entry that nodes holds for their SystemGuid.
 */
using Telvanor.GUI.Common.TreeEnvironment;
using Core.tree;
using Engine.Controls.Common;
using Engine;
using Core;

namespace Telvanor.GUI.Common.Visitors.PropertiesForm.BshsSystem
{
    public class Visitor : CommonControlVisitor
    {
        public Visitor(CommonTreeModel treeModel,
                       NodesList nodes,
                       DataController control,
                       TreeHolder holder)
            : base(treeModel, nodes, control, holder)
        {
            viewMode = 1;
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
            SkipNode( context, node );
        }


        public override void Visit( TreeEntity context, SegmentControlTreeNode node )
        {
            if (context == null)
            {
                // A null context means no parent entry was given, so the node is added once for
                // each entry found for its system. An empty list adds nothing.
                var systemList = nodes.GetNodes(node.SystemGuid);
                foreach (var systemNode in systemList)
                {
                    AddNewNode(systemNode, node);
                }
            }
            else
            {
                // SystemTreeNode is passed on to AddNewNode here, which the device branch below
                // does not do.
                AddNewNode(context, node, typeof(SystemTreeNode));
            }
        }


        public override void Visit( TreeEntity context, SegmentDevTreeNode node )
        {
            if (context == null)
            {
                var systemList = nodes.GetNodes(node.SystemGuid);
                foreach (var systemNode in systemList)
                {
                    AddNewNode(systemNode, node);
                }
            }
            else
            {
                AddNewNode(context, node);
            }
        }

        #region Groups
        /// <summary>
        /// These bodies are empty, so expanders, routers and sensors get no entry in this view.
        /// </summary>
        public override void Visit( TreeEntity context, StreletcExpanderTreeNode node )
        {
        }


        public override void Visit( TreeEntity context, StreletcRouterTreeNode node )
        {
        }


        public override void Visit( TreeEntity context, StreletcSensorTreeNode node )
        {
        }
        #endregion
        public override void Visit(TreeEntity context, StreletcPartitionTreeNode node)
        {
        }

        public override void Visit( TreeEntity context, LonPartitionTreeNode node )
        {
        }

        public override void Visit(TreeEntity context, RelayOutputNode node)
        {
        }

        public override void Visit(TreeEntity context, LonPartitionGroupTreeNode node)
        {
        }

        public override void Visit(TreeEntity context, RelayGroupTreeNode node)
        {
        }

        public override void Visit(TreeEntity context, AlertZoneTreeNode node)
        {
        }

        public override void Visit(TreeEntity context, HWUserGroupTreeNode node)
        {
        }

        public override void Visit(TreeEntity context, HWUserTreeNode node)
        {
        }

        public override void Visit( TreeEntity context, Bshes8PartitionTreeNode node )
        {
        }


        /// <summary>
        /// Trails are added under the given context even though Bshes8 partition nodes above get no
        /// entry. Unlike control and device nodes, a null context is not redirected to system
        /// entries.
        /// </summary>
        public override void Visit( TreeEntity context, Bshes8TrailTreeNode node )
        {
            AddNewNode( context, node );
        }

    }
}
