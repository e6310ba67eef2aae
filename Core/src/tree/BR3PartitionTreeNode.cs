/*
 * Tree node for a partition. It labels itself from its key and custom name, and finds related
 * nodes among its siblings under the same parent. Device nodes count as its children when they are
 * inputs or managed devices whose local partition equals this partition's number. A relay belongs
 * to it when its own number or its bound partition number matches. Both searches return an empty
 * list when the parent is not a CustomTreeNode.
 */
namespace Core.tree
{
    using System.Collections.Generic;

    using Core.DeviceTypes;
    using Core.tree.Utils;

    public class BR3PartitionTreeNode : LocalPartitionTreeNode
    {
        #region Public Methods and Operators

        public override void AcceptVisitor<T>(T context, IVisitor<T> visitor)
        {
            visitor.Visit(context, this);
        }

        public override void RenameNode(string name, bool load)
        {
            CustomName = name;
            // During project load the stored address is kept, and otherwise it is taken again from
            // the partition number.
            if (!load)
            {
                var addres = Info.Number;
                CustomAddres = addres.ToString();
            }

            if (!string.IsNullOrEmpty(name))
            {
                Text = string.Format("{0} [{1}]", CustomKey, name);
            }
            else
            {
                Text = CustomKey;
            }
        }

        public override List<CustomTreeNode> GetChildEntities()
        {
            var res = new List<CustomTreeNode>();

            if (Parent is not CustomTreeNode pr)
            {
                return res;
            }

            int npar = Info.Number;
            foreach (CustomTreeNode node in pr.Nodes)
            {
                if (node is DeviceTreeNode)
                {
                    var dci = node.Info as DeviceCustomInfo;
                    // Requires both a matching LocalPartition and an IInput or IManagment
                    // implementation, so an output in the same partition is left out.
                    if ((dci != null) && (dci.LocalPartition == npar) && ((dci is IInput) || (dci is IManagment)))
                    {
                        res.Add(node);
                    }
                }
            }

            return res;
        }

        public bool Load()
        {
            return true;
        }

        /// <summary>
        /// Реле устройства, принадлежащие разделу: реле с тем же номером, что и раздел, или привязанные к нему
        /// </summary>
        public List<RelayOutputNode> GetPartitionsRelays()
        {
            var res = new List<RelayOutputNode>();
            if (Parent is not CustomTreeNode pr)
            {
                return res;
            }

            foreach (CustomTreeNode node in pr.Nodes)
            {
                var relay = node as RelayOutputNode;
                // Either match is enough. For example, for partition 2 both relay number 2 and a
                // relay bound to partition 2 are returned.
                if (relay != null && (relay.Info.Number == Info.Number || relay.GetRelayInfo().PartitionNumber == Info.Number))
                {
                    res.Add(relay);
                }
            }

            return res;
        }
        #endregion
    }
}
