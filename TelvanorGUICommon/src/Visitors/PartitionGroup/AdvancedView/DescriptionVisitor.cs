/*
 * Sets the display text for each node type in the partition-group advanced view: each Visit
 * override writes a decorator or generated text into the DescriptionContext's NodeText.
 * Address-style nodes use NodeTextGenerator.FirstAddress. Sensor, trail and partition nodes build
 * key strings from LocString templates, filled with the keys and addresses of the node and its
 * parents. A LON partition that acts as a container is described through its first linked child,
 * which the controller resolves to a tree node. Several methods leave NodeText unset when a needed
 * parent or context node is missing.
 */
using System;
using Core;
using Core.Common.Descriptions;
using Core.tree;
using Engine.Controls.Common;
using Engine.Utils.TextGenerators;
using Localization;

namespace Telvanor.GUI.Common.Visitors.PartitionGroup.AdvancedView
{
    internal sealed class DescriptionVisitor : CommonDescriptionVisitor
    {
        public DescriptionVisitor(int viewMode, Engine.DataController controller)
            : base(viewMode, controller)
        {
        }

        public override void Visit(DescriptionContext e, SegmentControlTreeNode node)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(node);
        }

        public override void Visit(DescriptionContext e, StreletcExpanderTreeNode node)
        {
            // The expander reads ParentNode, while the router below casts Parent. In both, a
            // missing parent means no text is set.
            CustomTreeNode parentNode = node.ParentNode;
            if (null == parentNode)
                return;

            // SensorTrail receives, in order, the parent's key, the parent's address and this
            // node's key. The node's own address becomes the static first part of the decorator.
            String keyText = String.Format(LocString.SensorTrail, parentNode.CustomKey, parentNode.CustomAddres, node.CustomKey);
            e.NodeText = new StaticFirstKeyDecorator(node.CustomAddres, keyText, node.CustomName);
        }

        public override void Visit(DescriptionContext e, StreletcRouterTreeNode node)
        {
            CustomTreeNode parentNode = node.Parent as CustomTreeNode;
            if (null == parentNode)
                return;

            String keyText = String.Format(LocString.SensorTrail, parentNode.CustomKey, parentNode.CustomAddres, node.CustomKey);
            e.NodeText = new StaticFirstKeyDecorator(node.CustomAddres, keyText, node.CustomName);
        }

        public override void Visit(DescriptionContext e, SegmentDevTreeNode node)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(node);
        }

        public override void Visit(DescriptionContext e, StreletcPartitionTreeNode node)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(node);
        }

        public override void Visit(DescriptionContext e, LonPartitionGroupTreeNode node)
        {
            // The group is shown by its global number, not by its address.
            Int32 number = node.PartitionGroupInfo.GlobalNumber;
            e.NodeText = new CustomStaticDecorator(number.ToString(), node.CustomKey, node.CustomName, CustomStaticDecorator.Style.FirstAddress, CustomStaticDecorator.StaticMember.Number);
        }

        public override void Visit(DescriptionContext e, LonPartitionTreeNode node)
        {
            // Partitions get text here only when their context parent is a LON partition group;
            // otherwise NodeText is left as it was.
            if (!(e.ParentNode is LonPartitionGroupTreeNode))
                return;

            // A non-container partition is shown by its address relative to the group through the
            // RelativeToGroup template. A container whose child matches none of the five node
            // types below falls back to NodeTextGenerator.FirstKey.
            if(node.PartitionInfo.PartitionType == PartitionTypes.PartitionContainer)
            {
                // Only the first linked entity is used, and indexing it throws if
                // childLinkedEntities is empty. The controller resolves that id to a tree node,
                // and the node's runtime type picks the branch below.
                var childGuid = node.PartitionInfo.childLinkedEntities[0];
                var child = controller.GetNode(this, childGuid);
                StreletcPartitionTreeNode stPartition =  child as StreletcPartitionTreeNode;
                Bshes8PartitionTreeNode bsh8Partition = child as Bshes8PartitionTreeNode;
                BSLPartitionTreeNode bslPartition = child as BSLPartitionTreeNode;
                BR3PartitionTreeNode br3Partition = child as BR3PartitionTreeNode;
                StartPartitionTreeNode startPartition = child as StartPartitionTreeNode;
                if (null != stPartition)
                {
                    CustomTreeNode pr1 = stPartition.Parent as CustomTreeNode;
                    if (null == pr1)
                        return;

                    CustomTreeNode pr2 = pr1.Parent as CustomTreeNode;
                    if (null == pr2)
                        return;

                    // The text walks two levels up from the Streletc partition. The template gets
                    // the container's address, the grandparent's address and key, the parent's key
                    // and address, and the partition's key and address. Int32.Parse throws if
                    // either parsed address is not numeric.
                    String fullKey = String.Format(LocString.StreletsOnRailway, Int32.Parse(node.CustomAddres), pr2.CustomAddres, pr2.CustomKey, pr1.CustomKey, pr1.CustomAddres, stPartition.CustomKey, Int32.Parse(stPartition.CustomAddres));
                    e.NodeText = new OnlyKeyDecorator(fullKey, node.CustomName);
                }
                else if (null != bsh8Partition)
                {
                    CustomTreeNode pr1 = bsh8Partition.ParentNode;
                    // With no parent, only the child's key is shown. Otherwise the template
                    // combines the container's address, the parent's address and key, and the
                    // child partition's key and address.
                    String fullKey = pr1 == null ? bsh8Partition.CustomKey : 
                        String.Format(LocString.Bshes8OnRailway,
                        Int32.Parse(node.CustomAddres),
                        pr1.CustomAddres, pr1.CustomKey,
                        bsh8Partition.CustomKey, Int32.Parse(bsh8Partition.CustomAddres));
                    e.NodeText = new OnlyKeyDecorator(fullKey, node.CustomName);
                }
                else if (null != bslPartition)
                {
                    CustomTreeNode pr1 = bslPartition.ParentNode;
                    // BSL, BR3 and Start partitions reuse the Bshes8OnRailway template, but the
                    // localized Partition_BPN text stands where the Bshes8 branch puts the
                    // partition key.
                    String fullKey = pr1 == null ? bslPartition.CustomKey :
                        String.Format(LocString.Bshes8OnRailway, 
                        Int32.Parse(node.CustomAddres), pr1.CustomAddres, pr1.CustomKey,
                        LocString.KeyToString("Partition_BPN"), Int32.Parse(bslPartition.CustomAddres));
                    e.NodeText = new OnlyKeyDecorator(fullKey, node.CustomName);
                }
                else if (null != br3Partition)
                {
                    CustomTreeNode pr1 = br3Partition.ParentNode;
                    String fullKey = pr1 == null ? br3Partition.CustomKey :
                        String.Format(LocString.Bshes8OnRailway,
                        Int32.Parse(node.CustomAddres), pr1.CustomAddres, pr1.CustomKey,
                        LocString.KeyToString("Partition_BPN"), Int32.Parse(br3Partition.CustomAddres));
                    e.NodeText = new OnlyKeyDecorator(fullKey, node.CustomName);
                }
                else if (null != startPartition)
                {
                    CustomTreeNode pr1 = startPartition.ParentNode;
                    String fullKey = pr1 == null ? startPartition.CustomKey :
                        String.Format(LocString.Bshes8OnRailway,
                        Int32.Parse(node.CustomAddres), pr1.CustomAddres, pr1.CustomKey,
                        LocString.KeyToString("Partition_BPN"), Int32.Parse(startPartition.CustomAddres));
                    e.NodeText = new OnlyKeyDecorator(fullKey, node.CustomName);
                }
                else e.NodeText = NodeTextGenerator.FirstKey(node);
            }
            else
                e.NodeText = new FirstAddressDecorator(String.Format(LocString.RelativeToGroup, Int32.Parse(node.CustomAddres)), node.CustomKey, node.CustomName);
        }

        public override void Visit(DescriptionContext e, Bshes8PartitionTreeNode node)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(node);
        }

        public override void Visit(DescriptionContext e, StreletcSensorTreeNode node)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(node);
        }

        public override void Visit(DescriptionContext e, RropTrailTreeNode node)
        {
            // The displayed number is Info.Number minus 45, so a trail with number 46 shows as 1.
            Int32 number = node.Info.Number - 45;
            e.NodeText = new CustomStaticDecorator(number.ToString(), node.Info.TypeName, node.CustomName, CustomStaticDecorator.Style.FirstKey, CustomStaticDecorator.StaticMember.Number);
        }

        public override void Visit(DescriptionContext e, StreletcTrailTreeNode node)
        {
            // The direct cast throws if the parent is not a sensor node, and a null parent throws
            // when its address is read. The sensor's address becomes the static number, and the
            // key is built from this trail's own address.
            StreletcSensorTreeNode parentNode = (StreletcSensorTreeNode)node.ParentNode;
            String keyText = String.Format(LocString.VertNumbersStreeletsTemp,
                LocString.KeyToString("Streelet"), LocString.KeyToString("VerticalNumber"),
                node.CustomAddres);
            e.NodeText = new CustomStaticDecorator(parentNode.CustomAddres, keyText, node.CustomName, CustomStaticDecorator.Style.FirstKey, CustomStaticDecorator.StaticMember.KeyAndNumber);
        }

        public override void Visit(DescriptionContext e, BSLChildTreeNode node)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(node);
        }

        public override void Visit(DescriptionContext e, Bshes8TrailTreeNode node)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(node);
        }

        public override void Visit(DescriptionContext e, StartTrailTreeNode node)
        {
            // Numbers up to 10 are shown offset by 8, so 9 shows as 1 and 10 as 2. Numbers above
            // 10 show only the key.
            if (node.Info.Number <= 10)
            {
                Int32 number = node.Info.Number - 8;
                e.NodeText = new StaticNumberDecorator(number.ToString(), node.CustomKey, node.CustomName);
            }
            else
                e.NodeText = new OnlyKeyDecorator(node.CustomKey, node.CustomName);
        }

        public override void Visit(DescriptionContext e, StartRelayNode node)
        {
            // Relays numbered up to 4 take the base description, 5 shows only its key, and 6 to 8
            // are renumbered below. For numbers above 8 this method sets no text.
            if (node.Info.Number <= 4)
            {
                base.Visit(e, node);
                return;
            }

            if (node.Info.Number == 5)
            {
                e.NodeText = new OnlyKeyDecorator(node.CustomKey, node.CustomName);
                return;
            }

            if (node.Info.Number > 5 && node.Info.Number <= 8)
            {
                // Relays 6 to 8 show as 1 to 3; for example, 7 minus 5 gives 2.
                Int32 number = node.Info.Number - 5;
                e.NodeText = new StaticNumberDecorator(number.ToString(), node.CustomKey, node.CustomName);
                return;
            }
        }
    }
}
