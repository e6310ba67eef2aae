/*
 * Sets the display text of device, segment and partition nodes for a view mode given to the
 * constructor. Most visits hand the node to a text generator or decorator. Container partitions
 * get a dotted address chain built from the first linked child partition and that child's parent
 * devices. Plain partitions get a localized label with their address.
 */
using System;
using Core;
using Core.Common.Descriptions;
using Core.tree;
using Engine;
using Engine.Utils;
using TextGenerators = Engine.Utils.TextGenerators;
using Localization;

namespace Telvanor.GUI.Common.Visitors.Partitions.BshsSystem
{
    // ReSharper disable once InconsistentNaming
    internal sealed class DescriptionVisitor : Engine.Controls.Common.CommonDescriptionVisitor
    {
        public DescriptionVisitor(int viewMode, Engine.DataController controller)
            : base(viewMode, controller)
        {
        }

        /// <summary>
        /// Segment device text leads with its address.
        /// </summary>
        public override void Visit(DescriptionContext e, SegmentDevTreeNode node)
        {
            e.NodeText = TextGenerators.NodeTextGenerator.FirstAddress(node);
        }

        /// <summary>
        /// Container partitions describe themselves through the first linked child; other
        /// partitions get the localized partition label.
        /// </summary>
        public override void Visit(DescriptionContext context, LonPartitionTreeNode node)
        {
            if (node.PartitionInfo.PartitionType == PartitionTypes.PartitionContainer)
            {
                // Indexes the first linked entity, so the list must hold at least one entry.
                Guid one = node.PartitionInfo.childLinkedEntities[0];
                var someDevice = this.controller.GetNode(this, one);
                var streletcPartition = someDevice as StreletcPartitionTreeNode;
                var bshes8Partition = someDevice as Bshes8PartitionTreeNode;
                // The child is resolved through the controller and tested as a Streletc partition
                // first, then as a Bshes8 partition, then falls back to the key text.
                if (streletcPartition != null)
                {
                    var streletc = streletcPartition.Parent as CustomTreeNode;
                    // If either parent in the chain is not a CustomTreeNode, the method returns
                    // and NodeText is left unset.
                    if (streletc == null)
                        return;
                    var bshes8 = streletc.Parent as CustomTreeNode;
                    if (bshes8 == null)
                        return;
                    // int.Parse drops leading zeros and throws FormatException on a non-numeric
                    // address; with container address "03", Bshes8 address 2 and key B, Streletc
                    // key S and address 5, partition key P and address "04" the text is "3.2.B -
                    // S.5 - P.4".
                    string someText = String.Format("{0}.{1}.{2} - {3}.{4} - {5}.{6}",
                     int.Parse(node.CustomAddres), bshes8.CustomAddres, bshes8.CustomKey, streletc.CustomKey, streletc.CustomAddres, streletcPartition.CustomKey, int.Parse((streletcPartition.CustomAddres)));

                    // This branch shows the container's own name, while the Bshes8 branch below
                    // shows the child partition's name.
                    context.NodeText = new TextGenerators.OnlyKeyDecorator(someText, node.CustomName);
                }
                else
                {
                    if (bshes8Partition != null)
                    {
                        // A Bshes8 partition without a parent shows only its own key and name.
                        if (bshes8Partition.ParentNode == null)
                            context.NodeText = new TextGenerators.OnlyKeyDecorator(bshes8Partition.CustomKey, bshes8Partition.CustomName);
                        else
                        {
                            // Same chain minus the Streletc level:
                            // "container.parentAddress.parentKey - partitionKey.partitionAddress".
                            string someText = String.Format("{0}.{1}.{2} - {3}.{4}",
                             int.Parse(node.CustomAddres), bshes8Partition.ParentNode.CustomAddres, bshes8Partition.ParentNode.CustomKey, bshes8Partition.CustomKey, int.Parse((bshes8Partition.CustomAddres)));
                            context.NodeText = new TextGenerators.OnlyKeyDecorator(someText, bshes8Partition.CustomName);
                        }
                    }
                    else
                    {
                        context.NodeText = TextGenerators.NodeTextGenerator.FirstKey(node);
                    }
                }

            }
            else
            {
                // The localized label is used as a format string with the parsed address as its
                // single argument.
                context.NodeText = new TextGenerators.FirstAddressDecorator(String.Format(LocString.KeyToString("DefLabelPartition"),
                    int.Parse(node.CustomAddres)), node.CustomKey, node.CustomName);
            }
        }

        public override void Visit(DescriptionContext e, Bshes8TrailTreeNode node)
        {
            e.NodeText = TextGenerators.NodeTextGenerator.FirstAddress(node);
        }
        /// <summary>
        /// Segment controls show their address together with the localized segment label.
        /// </summary>
        public override void Visit(DescriptionContext context, SegmentControlTreeNode node)
        {
            var secondLine = node.CustomAddres;
            var firstLine = LocString.KeyToString("DefLabelSegment");
            context.NodeText = new TextGenerators.FirstAddressDecorator(secondLine,firstLine, node.CustomName);
        }
        public override void Visit(DescriptionContext context, StreletcExpanderTreeNode node)
        {
            // The parent's key and address prefix the expander's key; a parent that is not a
            // CustomTreeNode leaves the text unset.
            CustomTreeNode streletc = node.Parent as CustomTreeNode;
            
            if (streletc == null)
                return;
            var text = String.Format("{0}.{1} - {2}", streletc.CustomKey, streletc.CustomAddres, node.CustomKey);
            context.NodeText = new TextGenerators.StaticFirstKeyDecorator(node.CustomAddres, text, node.CustomName);
        }
        public override void Visit(DescriptionContext context, StreletcRouterTreeNode node)
        {
            // Builds the same "parentKey.parentAddress - key" text as the expander visit above.
            CustomTreeNode streletc = node.Parent as CustomTreeNode;
            
            if (streletc == null)
                return;
            var text = String.Format("{0}.{1} - {2}", streletc.CustomKey, streletc.CustomAddres, node.CustomKey);
            context.NodeText = new TextGenerators.StaticFirstKeyDecorator(node.CustomAddres, text, node.CustomName);
        }
        /// <summary>
        /// Sensors and BSL child nodes, like segment devices and trails, lead with their address.
        /// </summary>
        public override void Visit(DescriptionContext e, StreletcSensorTreeNode node)
        {
            e.NodeText = TextGenerators.NodeTextGenerator.FirstAddress(node);
        }
        public override void Visit(DescriptionContext e, BSLChildTreeNode node)
        {
            e.NodeText = TextGenerators.NodeTextGenerator.FirstAddress(node);
        }
    }
}
