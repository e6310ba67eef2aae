/*
 * Fills a DescriptionContext with the display text for each kind of tree node by double dispatch:
 * the matching Visit overload receives the context and the node, and stores the result in
 * context.NodeText. Most overloads take the text from NodeTextGenerator.FirstKey, and a few trail,
 * relay and signal-line nodes use FirstAddress. LineS1TreeNode instead gets a decorator that reads
 * the node's own Text. Each instance registers itself with DescriptionVisitorHolder under its view
 * mode when constructed, so creating the visitor is what makes it available.
 */
using Core.Common.Descriptions;
using Core.tree;
using Core.tree.Utils;
using Engine.Utils.TextGenerators;

namespace Engine.Controls.Common
{
    /// <summary>
    /// Default description rules shared by view modes. Every overload except the LineS1TreeNode one
    /// is virtual, so a derived visitor can replace the text for selected node types and inherit
    /// the rest.
    /// </summary>
    public class CommonDescriptionVisitor : IVisitor<DescriptionContext>
    {
        /// <summary>
        /// View mode this visitor serves; it is also the key passed to
        /// DescriptionVisitorHolder.AddVisitor.
        /// </summary>
        protected readonly int viewMode;
        /// <summary>
        /// Controller supplied at construction, protected so derived visitors can reach it.
        /// </summary>
        protected readonly DataController controller;

        public CommonDescriptionVisitor(int viewMode, DataController controller)
        {
            this.viewMode = viewMode;
            this.controller = controller;

            // Registration runs inside the base constructor, so it happens before the body of any
            // derived constructor runs; fields a subclass sets in its own constructor are not yet
            // assigned at this point.
            DescriptionVisitorHolder.AddVisitor(viewMode, this);
        }

        /// <summary>
        /// Root nodes, like most types below, are described by their first key.
        /// </summary>
        public virtual void Visit(DescriptionContext context, RootTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, SystemTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, SegmentTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, SegmentControlTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, SegmentDevTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, StreletcExpanderTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, RropTrailTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, StreletcRouterTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, StreletcSensorTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        /// <summary>
        /// Trail nodes of this kind are described by their first address instead of a key; the same
        /// applies to the BR3 trail and relay nodes and to the Start trail, signal-line device and
        /// relay nodes below.
        /// </summary>
        public virtual void Visit(DescriptionContext context, StreletcTrailTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstAddress(node);
        }

        public virtual void Visit(DescriptionContext context, StreletcPartitionTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, LonPartitionTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, RelayOutputNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, LonPartitionGroupTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, GlobalPartitionGroupTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, RelayGroupTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, AlertZoneTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, HWUserGroupTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, HWUserTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, Bshes8PartitionTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, Bshes8TrailTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, BSLChildTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, BSLPartitionTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, BR3PartitionTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, BR3TrailTreeNode node)
        {
            context.NodeText =
                NodeTextGenerator.FirstAddress(node);
        }

        public virtual void Visit(DescriptionContext context, BR3RelayNode node)
        {
            context.NodeText =
                NodeTextGenerator.FirstAddress(node);
        }

        /// <summary>
        /// Start partitions keep the key-based text, while the other Start node types below switch
        /// to addresses.
        /// </summary>
        public virtual void Visit(DescriptionContext context, StartPartitionTreeNode node)
        {
            context.NodeText =
                NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, StartTrailTreeNode node)
        {
            context.NodeText =
                NodeTextGenerator.FirstAddress(node);
        }

        public virtual void Visit(DescriptionContext context, StartSigLineDevTreeNode node)
        {
            context.NodeText =
                NodeTextGenerator.FirstAddress(node);
        }

        public virtual void Visit(DescriptionContext context, StartRelayNode node)
        {
            context.NodeText =
                NodeTextGenerator.FirstAddress(node);
        }

        public virtual void Visit(DescriptionContext context, ExtinguisherZoneTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public virtual void Visit(DescriptionContext context, SYSUserGroupTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        /// <summary>
        /// Last key-based overload; the alert relay is described the same way as the partitions and
        /// zones above.
        /// </summary>
        public virtual void Visit(DescriptionContext context, StrelecRROPAlertRelay node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        /// <summary>
        /// Not virtual, so derived visitors cannot override it; instead of generated text it stores
        /// a decorator that defers to the node.
        /// </summary>
        public void Visit(DescriptionContext context, LineS1TreeNode node)
        {
            context.NodeText = new LineS1TextDecorator(node);
        }

        /// <summary>
        /// Text source bound to one LineS1TreeNode; it keeps a reference to the node rather than a
        /// copy of its text.
        /// </summary>
        private sealed class LineS1TextDecorator : CustomTextDecorator
        {
            private readonly LineS1TreeNode node;

            public LineS1TextDecorator(LineS1TreeNode node)
            {
                this.node = node;
            }

            /// <summary>
            /// Reads node.Text on every call, so if the node's text changes after the visit, the
            /// description follows it without another visit.
            /// </summary>
            public override string Text()
            {
                return node.Text;
            }
        }
    }
}
