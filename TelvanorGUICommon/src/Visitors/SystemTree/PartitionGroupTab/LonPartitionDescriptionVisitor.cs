/*
 * Builds the display text for nodes in the partition-group view of the system tree. Each Visit
 * overload handles one node type and stores a decorator, or the result of a NodeTextGenerator
 * helper, in DescriptionContext.NodeText. Simple device nodes get address-first text. Trail and
 * relay nodes renumber their Info.Number by a fixed offset. A container LonPartitionTreeNode asks
 * the controller for its first linked node, checks which partition type that node is, and builds a
 * composite key string from the container, that node and the node's ancestors.
 */
using Telvanor.GUI.Common.TreeEnvironment;
using Core;
using Core.Common.Descriptions;
using Core.tree;
using Engine.Controls.Common;
using Engine.Utils;
using Engine.Utils.TextGenerators;
using Localization;

namespace Telvanor.GUI.Common.Visitors.SystemTree.PartitionGroupTab
{
    /// <summary>
    /// Набор методов необходимых для составления описания узлов в дереве системы
    /// </summary>
    internal sealed class LonPartitionDescriptionVisitor : CommonDescriptionVisitor
    {
        /// <summary>
        /// Both arguments are handed straight to CommonDescriptionVisitor, which supplies the
        /// controller field used for node lookups further down.
        /// </summary>
        public LonPartitionDescriptionVisitor(int viewMode, Engine.DataController controller)
            : base(viewMode, controller)
        {
        }

        /// <summary>
        /// Bshes8 trails, segment controls, segment devices and Streletc sensors all get the same
        /// address-first text from NodeTextGenerator.FirstAddress.
        /// </summary>
        public override void Visit(DescriptionContext e, Bshes8TrailTreeNode @as)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(@as);
        }

        public override void Visit(DescriptionContext e, SegmentControlTreeNode @as)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(@as);
        }

        public override void Visit(DescriptionContext e, SegmentDevTreeNode @as)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(@as);
        }

        public override void Visit(DescriptionContext e, StreletcSensorTreeNode @as)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(@as);
        }

        public override void Visit(DescriptionContext e, StreletcTrailTreeNode @as)
        {
            // The direct cast requires the parent to be a StreletcSensorTreeNode; a parent of any
            // other type throws InvalidCastException, and a null parent fails when its address is
            // read below.
            var sensorNode = (StreletcSensorTreeNode)@as.ParentNode;
            var keyDesc = string.Format("{0} {1} {2}", LocString.KeyToString("1018"), LocString.KeyToString("201"), @as.CustomAddres);
            // The sensor's address becomes the static part of the text, and the trail's own
            // address is placed at the end of the key text.
            e.NodeText = new CustomStaticDecorator(sensorNode.CustomAddres, keyDesc, @as.CustomName, CustomStaticDecorator.Style.FirstKey, CustomStaticDecorator.StaticMember.KeyAndNumber); 
        }


        /// <summary>
        /// Добавление вариантов отбражения данных в дереве систем для трейла реле-выхода                
        /// </summary>                
        public override void Visit(DescriptionContext e, RropTrailTreeNode @as)
        {
                // The trail number is shifted down by 45 before display, so Info.Number 46 is
                // shown as "1".
                int number = @as.Info.Number - 45;
                e.NodeText = new CustomStaticDecorator(number.ToString(), @as.Info.TypeName, @as.CustomName, CustomStaticDecorator.Style.FirstAddress, CustomStaticDecorator.StaticMember.AllChengable);
        }

        /// <summary>
        /// BSL child nodes use the same address-first text as the simple device nodes above.
        /// </summary>
        public override void Visit(DescriptionContext e, BSLChildTreeNode @as)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(@as);
        }
        public override void Visit(DescriptionContext e, LonPartitionTreeNode @as)
        {
            // Only container partitions take their text from a linked node; every other partition
            // type goes to the plain address-first branch at the end.
            if (@as.PartitionInfo.PartitionType == PartitionTypes.PartitionContainer)
            {
                // Only the first linked entity is used, so the list must have at least one entry.
                var childLinkageTreeId = @as.PartitionInfo.childLinkedEntities[0];
                var neighborPartitionNode = (CustomTreeNode)controller.GetNode(this, childLinkageTreeId);
                // Each `as` cast yields null on a type mismatch, and the if-chain below checks the
                // types in a fixed order, so the first match wins. If GetNode returns null, all
                // five are null and the FirstKey fallback is used.
                StreletcPartitionTreeNode neighborStreletcPartitionNode = neighborPartitionNode as StreletcPartitionTreeNode;
                Bshes8PartitionTreeNode neighborBshes8Node = neighborPartitionNode as Bshes8PartitionTreeNode;
                BSLPartitionTreeNode neighborBslNode = neighborPartitionNode as BSLPartitionTreeNode;
                BR3PartitionTreeNode neighborBr3Node = neighborPartitionNode as BR3PartitionTreeNode;
                StartPartitionTreeNode neighborStartNode = neighborPartitionNode as StartPartitionTreeNode;


                if (neighborStreletcPartitionNode!=null)
                {
                    // The key needs two ancestor levels of the Streletc partition. If either level
                    // is missing or is not a CustomTreeNode, the method returns without setting
                    // NodeText, and any earlier text stays in place.
                    var parentNode0 = neighborStreletcPartitionNode.Parent as CustomTreeNode;
                    if (parentNode0 == null)
                        { 
                        return; 
                    }
                    var parentNode1 = parentNode0.Parent as CustomTreeNode;
                    if (parentNode1 == null)
                    {
                        return;
                    }

                    
                    // int.Parse drops leading zeros from the container address, so "007" becomes
                    // "7"; a non-numeric address throws FormatException. Order: container key,
                    // container address, grandparent address and key, parent key and address, then
                    // the linked partition's key.
                    var keyDesc = string.Format("{0} {1} {2} {3} {4} {5} {6}",
                                                @as.CustomKey,
                                                int.Parse(@as.CustomAddres),
                                                parentNode1.CustomAddres,
                                                parentNode1.CustomKey,
                                                parentNode0.CustomKey,
                                                parentNode0.CustomAddres,
                                                neighborStreletcPartitionNode.CustomKey);

                    // The linked Streletc partition's address is the static first part, and the
                    // container keeps its own name.
                    e.NodeText = new StaticFirstKeyDecorator(neighborStreletcPartitionNode.CustomAddres, keyDesc, @as.CustomName);
                    return;  
                }
                else
                if (neighborBshes8Node != null)
                {
                    var parentNodeNode = neighborBshes8Node.ParentNode;
                    // Without a parent, only the linked Bshes8 node's key is shown. Otherwise the
                    // key joins the container's key and parsed address, the parent's address and
                    // key, and the linked node's key.
                    var keyDesc = parentNodeNode == null ? neighborBshes8Node.CustomKey : string.Format("{0} {1} {2} {3} {4}", 
                                                                                                            @as.CustomKey, 
                                                                                                            int.Parse(@as.CustomAddres), 
                                                                                                            parentNodeNode.CustomAddres, 
                                                                                                            parentNodeNode.CustomKey, 
                                                                                                            neighborBshes8Node.CustomKey);                    
                    e.NodeText = new StaticFirstKeyDecorator(neighborBshes8Node.CustomAddres, keyDesc, @as.CustomName);
                    return;
                }
                else
                if (neighborBslNode != null)
                {
                    var parentNodeNode = neighborBslNode.ParentNode;
                    // Same as the Bshes8 case, except that the last element is the localized
                    // string for key "1018" rather than the linked node's key.
                    var keyDesc = parentNodeNode == null ? neighborBslNode.CustomKey : string.Format("{0} {1} {2} {3} {4}", @as.CustomKey, int.Parse(@as.CustomAddres), parentNodeNode.CustomAddres, parentNodeNode.CustomKey, LocString.KeyToString("1018"));
                    
                    e.NodeText = new StaticFirstKeyDecorator(neighborBslNode.CustomAddres, keyDesc, @as.CustomName);
                    return;
                }
                else
                if (neighborBr3Node != null)
                {
                    var parentNodeNode = neighborBr3Node.ParentNode;
                    // Unlike the cases above, the container key is left out here, and the linked
                    // BR3 node's address comes last as a parsed integer, since OnlyKeyDecorator
                    // shows no separate address.
                    var keyDesc = parentNodeNode == null ? neighborBr3Node.CustomKey : string.Format("{0} {1} {2} {3} {4}",
                                                                                                            int.Parse(@as.CustomAddres),
                                                                                                            parentNodeNode.CustomAddres,
                                                                                                            parentNodeNode.CustomKey,
                                                                                                            LocString.KeyToString("1018"),
                                                                                                            int.Parse(neighborBr3Node.CustomAddres));
                    e.NodeText = new OnlyKeyDecorator(keyDesc, @as.CustomName);
                    return;
                }
                else
                if (neighborStartNode != null)
                {
                    // Start partitions build the same five-part key as BR3, in the same order.
                    var parentNodeNode = neighborStartNode.ParentNode;
                    var keyDesc = parentNodeNode == null ? neighborStartNode.CustomKey : string.Format("{0} {1} {2} {3} {4}",
                                                                                                            int.Parse(@as.CustomAddres),
                                                                                                            parentNodeNode.CustomAddres,
                                                                                                            parentNodeNode.CustomKey,
                                                                                                            LocString.KeyToString("1018"),
                                                                                                            int.Parse(neighborStartNode.CustomAddres));
                    e.NodeText = new OnlyKeyDecorator(keyDesc, @as.CustomName);
                    return;
                }
                else
                {
                    // Reached when the linked node is none of the five handled partition types.
                    e.NodeText = NodeTextGenerator.FirstKey(@as);
                }
            }
            else
            {
                // The address goes through int.Parse and is formatted back, so "05" is shown as
                // "5".
                e.NodeText = new FirstAddressDecorator(string.Format("{0}", int.Parse(@as.CustomAddres)), @as.CustomKey, @as.CustomName);
            }
            
        }

        public override void Visit(DescriptionContext e, StartTrailTreeNode @as)
        {
            // Trails numbered up to 10 are shifted down by 8, so Number 10 is shown as "2"; higher
            // numbers show only the key.
            if (@as.Info.Number <= 10)
            {
                int number = @as.Info.Number - 8;
                e.NodeText = new StaticNumberDecorator(number.ToString(), @as.CustomKey, @as.CustomName);

            }
            else
                e.NodeText = new OnlyKeyDecorator(@as.CustomKey, @as.CustomName);

        }

        public override void Visit(DescriptionContext e, StartRelayNode @as)
        {            
            // Relays 1 to 4 use the base visitor's text, and relay 5 shows only its key. Relays 6
            // to 8 are shifted down by 5, so 7 is shown as "2". Numbers above 8 match no branch
            // and leave NodeText unchanged.
            if (@as.Info.Number <= 4)
            {
                base.Visit(e, @as);
            }
            else
            if (@as.Info.Number == 5)
            {
                e.NodeText = new OnlyKeyDecorator(@as.CustomKey, @as.CustomName);
            }
            else if (@as.Info.Number > 5 && @as.Info.Number <= 8)
            {
                int number = @as.Info.Number - 5;
                e.NodeText = new StaticNumberDecorator(number.ToString(), @as.CustomKey, @as.CustomName);
            }
        }        
    }
}
