/*
 * Sets the display text of device-tree nodes in the partitions view by storing a decorator or a
 * generated text in DescriptionContext.NodeText, one Visit per node type. Most types use
 * NodeTextGenerator.FirstAddress. LON partitions are the involved case: a container partition
 * describes itself through the partition that owns it and that owner's parents, while an ordinary
 * partition shows its parsed address. Several branches return without setting NodeText when a
 * parent node is missing.
 */
using System;
using Core;
using Core.tree;
using Core.Common.Descriptions;
using Engine.Controls.Common;
using Engine.Utils.TextGenerators;

namespace Telvanor.GUI.Common.Visitors.Partitions.MshsSystem
{
    internal sealed class DescriptionVisitor: CommonDescriptionVisitor
    {
        public DescriptionVisitor(int viewMode, Engine.DataController controller)
            : base(viewMode, controller)
        {
        }

        
        public override void Visit(DescriptionContext e, SegmentDevTreeNode node)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(node);
        }


        public override void Visit(DescriptionContext e, LonPartitionTreeNode node)
        {
            // A container partition takes its text from its owner, found through the first entry
            // of childLinkedEntities.
            if (node.PartitionInfo.PartitionType == PartitionTypes.PartitionContainer)
            {
                Guid id = node.PartitionInfo.childLinkedEntities[0];
                CustomTreeNode owner = controller.GetNode(this, id);
                StreletcPartitionTreeNode strel = owner as StreletcPartitionTreeNode;
                Bshes8PartitionTreeNode bsh = owner as Bshes8PartitionTreeNode;
                if (strel != null)
                {
                    // The Streletc partition's parent is taken as the expander and the expander's
                    // parent as the KRP; if either is not a CustomTreeNode, no text is set.
                    CustomTreeNode expand = strel.Parent as CustomTreeNode;
                    if (expand == null)
                        return;
                    CustomTreeNode krp = expand.Parent as CustomTreeNode;
                    if (krp == null)
                        return;
                    // Placeholders in order: parsed node address, KRP address and key, expander
                    // key and address, Streletc key, parsed Streletc address. int.Parse drops
                    // leading zeros, so an address of "05" prints as 5, and a non-numeric address
                    // throws.
                    string key = string.Format("ЛАУ ЧР6 №{0} {1} {2} [{3} {4}, Стрелка {5} {6}]",
                                               int.Parse(node.CustomAddres),
                                               krp.CustomAddres, 
                                               krp.CustomKey, 
                                               expand.CustomKey,
                                               expand.CustomAddres,
                                               strel.CustomKey,
                                               int.Parse(strel.CustomAddres));
                    e.NodeText = new OnlyKeyDecorator(key, node.CustomName);
                    return;
                }
                if (bsh != null)
                {
                    // Without a parent, only the BSh partition's key is shown; otherwise the text
                    // joins the parsed node address, the parent's address and key, and the BSh key
                    // and parsed address.
                    CustomTreeNode bshParent = bsh.ParentNode;
                    string bshString;
                    if (bshParent == null)
                        bshString = bsh.CustomKey;
                    else
                        bshString = string.Format(" [и БШ №{0} {1}, Путь {2}, пер. {3}(К{4})]", 
                                                  int.Parse(node.CustomAddres), 
                                                  bshParent.CustomAddres, 
                                                  bshParent.CustomKey, 
                                                  bsh.CustomKey, 
                                                  int.Parse(bsh.CustomAddres));
                    // The name shown here is the BSh partition's CustomName, not the LON
                    // partition's.
                    e.NodeText = new OnlyKeyDecorator(bshString, bsh.CustomName);
                    return;
                }
                // A container whose owner is neither a Streletc nor a BSh partition, including one
                // with no node found, falls back to the key-first text.
                e.NodeText = NodeTextGenerator.FirstKey(node);
            }
            else
            {
                // An ordinary partition shows its address parsed as an integer, then its key and
                // name.
                e.NodeText = new FirstAddressDecorator(
                    string.Format(@"ЛАУ №{0}", int.Parse(node.CustomAddres)), 
                    node.CustomKey, 
                    node.CustomName
                );
            }
        }

        public override void Visit(DescriptionContext e, Bshes8TrailTreeNode node)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(node);
        }

        public override void Visit(DescriptionContext e, SegmentControlTreeNode node)
        {
            // The control node's key text is a localized resource string rather than the node's
            // own key.
            e.NodeText = new OnlyKeyDecorator(Localization.LocString.KeyToString("LocData.MshsSystem.MshsFile.kd5Node"), node.CustomName);
        }

        public override void Visit(DescriptionContext e, StreletcExpanderTreeNode node)
        {
            CustomTreeNode parentKrp = node.Parent as CustomTreeNode;

            if (parentKrp == null)
                return;

            // The parent KRP's key and address come first, then this node's key; the node's
            // address is passed separately to the decorator. Router nodes below use the same text.
            string str = String.Format("ЛАУ ЧР6 №{0} {1} [КRP {2}]", parentKrp.CustomKey, parentKrp.CustomAddres, node.CustomKey);
            e.NodeText = new StaticFirstKeyDecorator(node.CustomAddres, str, node.CustomName);
        }
		
        public override void Visit(DescriptionContext e, StreletcRouterTreeNode node)
        {
            CustomTreeNode parentKrp = node.Parent as CustomTreeNode;

            if (parentKrp == null)
                return;

            string str = String.Format("ЛАУ ЧР6 №{0} {1} [КRP {2}]", parentKrp.CustomKey, parentKrp.CustomAddres, node.CustomKey);
            e.NodeText = new StaticFirstKeyDecorator(node.CustomAddres, str, node.CustomName);
        }

        public override void Visit(DescriptionContext e, StreletcSensorTreeNode node)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(node);
        }

        public override void Visit(DescriptionContext e, BSLChildTreeNode node)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(node);
        }
    }
}
