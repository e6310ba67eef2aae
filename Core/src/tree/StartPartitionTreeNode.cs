/*
 * A start partition node whose label shows only its key and name. GetChildEntities gathers the
 * input and control devices assigned to this partition by number. It searches the sibling nodes
 * under the same parent and, if one exists, the devices under the parent's first LineS1TreeNode.
 */
using System.Collections.Generic;
using System.Linq;
using Core.tree.Utils;
using Core.DeviceTypes;

namespace Core.tree
{
    public class StartPartitionTreeNode : LocalPartitionTreeNode
    {
        public override void AcceptVisitor<T>(T context, IVisitor<T> visitor)
        {
            visitor.Visit(context, this);
        }
        /// <summary>
        /// The address is still updated but is not shown: the label is "Key - name", or just the
        /// key when the name is empty.
        /// </summary>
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

         
                // Without a CustomTreeNode parent there is nothing to search, so an empty list is
                // returned.
                CustomTreeNode parent = Parent as CustomTreeNode;
            if (parent == null)
                return children;
                // A device belongs here when its LocalPartition equals this node's Info.Number and
                // it implements IInput or IManagment. For example, partition 2 collects only such
                // devices with LocalPartition 2.
                int locPartNum = Info.Number;
                  foreach (CustomTreeNode node in parent.Nodes)
            {           
                if(node is DeviceTreeNode)
                {
                        DeviceCustomInfo device = node.Info as DeviceCustomInfo;
                        if(device != null && device.LocalPartition == locPartNum)
                    {
                        if (device is  IInput || device is IManagment)               
                        {
                            children.Add(node);
                        }
                            
                    }
                }
            }

                // Devices one level down, under the first LineS1 node only, are checked with the
                // same rule.
                LineS1TreeNode lineS1 = parent.Nodes.OfType<LineS1TreeNode>().FirstOrDefault();
                if (lineS1 != null)
                {
                    foreach (CustomTreeNode node in lineS1.Nodes)
                    {
                        if (node is DeviceTreeNode)
                        {
                            DeviceCustomInfo device = node.Info as DeviceCustomInfo;
                            if (device != null && device.LocalPartition == locPartNum)
                            {
                                if (device is IInput || device is IManagment)
                                {
                                    children.Add(node);
                                }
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
