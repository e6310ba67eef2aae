/*
 * Router node whose children are StreletcSensorTreeNode instances. Both AddNode overloads create a
 * sensor child, copy this node's system and segment links into it, and return it without adding it
 * to Nodes. RenameNode formats the caption from address and key, adding the name when one is
 * given.
 */
using Core.ConfigCreation;

namespace Core.tree
{
    /// <summary>
    /// Класс защиты в дереве
    /// </summary>
    public class StreletcRouterTreeNode : DeviceTreeNode, IProgrammable
    {
        /// <summary>
        /// Public limit of 16; nothing in this class reads it.
        /// </summary>
        public static readonly int MaxPartitionCount = 16;

        public override void AcceptVisitor<T>(T context, Core.tree.Utils.IVisitor<T> visitor)
        {
            visitor.Visit(context, this);
        }

        public override CustomTreeNode AddNode(string name, BaseCustomInfo newInfo)
        {
            CustomTreeNode node = new StreletcSensorTreeNode();

            // The cast throws InvalidCastException unless newInfo is a BaseStreletcInfo; its
            // SensAddr becomes both Number and the address, so SensAddr 5 gives "5".
            newInfo.Number = ((BaseStreletcInfo)newInfo).SensAddr;
            node.Info = newInfo;
            node.TypeWeight = newInfo.TypeWeight();
            node.ItemWeight = newInfo.ItemWeight();
            node.CustomAddres = newInfo.Number.ToString();
            node.CustomName = name;
            node.Text = string.Format(StringTable.Get(774974455), newInfo.TypeName, newInfo.Number, name);
            // Only a positive TableID is linked to the node.
            if (newInfo.TableID > 0)
                node.InfoID = newInfo.TableID;
            node.ParentNode = this;
            node.ParentGuid = this.Guid;
            if (this.System != null)
            {
                node.System = this.System;
                node.SystemGuid = this.SystemGuid;
            }
            if (this.Segment != null)
            {
                node.Segment = this.Segment;
                node.SegmentGuid = this.SegmentGuid;
            }

            return node;
        }

        public override CustomTreeNode AddNode(string name, string key)
        {
            // A null or empty key returns null.
            if (string.IsNullOrEmpty(key) == true)
                return null;

            CustomTreeNode node = new StreletcSensorTreeNode();
            BaseCustomInfo newInfo = InfoCreator.CreateByType(key, node);
            node.Info = newInfo;
            node.TypeWeight = newInfo.TypeWeight();
            node.ItemWeight = newInfo.ItemWeight();
            // The caption number is the child count plus one, so two existing children give 3, and
            // key fills the type-name slot; Info.Number and CustomAddres are left as created.
            int index = Nodes.Count;
            node.CustomName = name;
            node.Text = string.Format(StringTable.Get(774974455), key, index + 1, name);
            node.ParentNode = this;
            node.ParentGuid = this.Guid;
            if (this.System != null)
            {
                node.System = this.System;
                node.SystemGuid = this.SystemGuid;
            }
            if (this.Segment != null)
            {
                node.Segment = this.Segment;
                node.SegmentGuid = this.SegmentGuid;
            }
            return node;
        }

        public override void RenameNode(string name, bool load)
        {
            CustomName = name;
            if (load == false)
                CustomAddres = Info.Number.ToString();

            // An empty name gives a caption from address and key only; otherwise the name is added
            // through a separate format.
            if (string.IsNullOrEmpty(name) == true)
                Text = string.Format(StringTable.Get(774974336), CustomAddres, CustomKey);
            else
                Text = string.Format(StringTable.Get(774974358), CustomAddres, CustomKey, name);
        }

        public bool Load()
        {
            return true;
        }
    }
}
