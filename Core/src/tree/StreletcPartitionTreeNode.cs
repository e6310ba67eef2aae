/*
 * Partition node labelled by key and name. It collects input-type devices assigned to its
 * partition number from expander nodes among its siblings, and ignores siblings of any other kind.
 */
using System;
using System.Collections.Generic;
using Core.tree.Utils;
using Core.DeviceTypes;

namespace Core.tree
{
    public class StreletcPartitionTreeNode : LocalPartitionTreeNode
    {
        public override void AcceptVisitor<T>(T context, IVisitor<T> visitor)
        {
            visitor.Visit(context, this);
        }
        public override void RenameNode(string name, bool load)
        {
            CustomName = name;
            if (!load)
                CustomAddres = Info.Number.ToString();
            if (!string.IsNullOrEmpty(name))
            {
                Text = string.Format("{0} - {1}", CustomKey, name);
            }
            else
            {
                Text = CustomKey;
            }
        }

        public override List<CustomTreeNode> GetChildEntities()
        {
            List<CustomTreeNode> children = new List<CustomTreeNode>();

            // With no CustomTreeNode parent, an empty list is returned.
            CustomTreeNode parent = Parent as CustomTreeNode;
            if (parent == null)
                return children;
                int locPartNum = Info.Number;
                foreach (CustomTreeNode node in parent.Nodes)
                {
                    if (node is StreletcExpanderTreeNode)
                    {
                        DeviceCustomInfo expander = node.Info as DeviceCustomInfo;
                        // An expander whose info has Type 14 and SubType 0 is not itself a
                        // candidate; its child devices are scanned instead. Any other expander is
                        // tested itself against the same rules.
                        if (expander != null && expander.Type == 14 && expander.SubType == 0)
                        {
                            foreach (var subNode in node.Nodes)
                            {
                                DeviceCustomInfo device = (subNode as CustomTreeNode).Info as DeviceCustomInfo;
                                // A device matches when its LocalPartition equals this node's
                                // Info.Number and it is an input or control device, or an
                                // input-output device whose IsInput returns true. An input-output
                                // device whose IsInput returns false is left out.
                                if (device != null && device.LocalPartition == locPartNum)
                                {
                                    if (device is IInput || device is IManagment)
                                    {
                                        children.Add(subNode as CustomTreeNode);
                                    }
                                    else if (device is IInputOutput && (device as IInputOutput).IsInput())
                                    {
                                        children.Add(subNode as CustomTreeNode);
                                    }
                                }
                            }

                        }
                        else if (expander != null && expander.LocalPartition == locPartNum)
                        {
                            if (expander is IInput || expander is IManagment)
                            {
                                children.Add(node);
                            }
                            else if(expander is IInputOutput && (expander as IInputOutput).IsInput())
                            {
                                children.Add(node);
                            }
                        }
                    }
                }

            return children;
        }

        public bool Load()
        {

            return true;
        }
    }
}
