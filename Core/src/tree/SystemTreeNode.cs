/*
 * System node at the top of a configuration tree. The AddNode overloads decide the child type
 * (user group, global partition group or otherwise segment), link it to this node and its system,
 * set the caption, and return it without adding it to Nodes. AddNodes repeats AddNode, GetSegments
 * lists segment children, and a tree helper can be stored for other code to read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Core.tree
{
    /// <summary>
    /// Класс системы в дереве
    /// </summary>
    public class SystemTreeNode : DeviceTreeNode
    {
        /// <summary>
        /// Null until SetTreeHelper is called; the TreeHelper property just returns it.
        /// </summary>
        private Utils.ITreeHelper treeHelper;

        public override void AcceptVisitor<T>(T context, Core.tree.Utils.IVisitor<T> visitor)
        {
            visitor.Visit(context, this);
        }

        public override TreeNodeCollection AddNodes(string name, string key, int count)
        {

            // A temporary CustomTreeNode supplies the TreeNodeCollection, so the new nodes become
            // children of that node, not of this one.
            TreeNodeCollection tnc = new CustomTreeNode().Nodes;

            for (int index = 1; index <= count; index++)
            {
                // Null results are skipped, so fewer than count nodes may come back; a count of 0
                // or less gives an empty collection.
                CustomTreeNode node = AddNode(name, key);
                if (node != null)
                    tnc.Add(node);
            }

            return tnc;
        }
        public override CustomTreeNode AddNode(string name, string key)
        {
            CustomTreeNode node;
            // Keys matching these string-table entries pick a group node; any other key, including
            // null, makes a segment.
            if (string.Equals(key, StringTable.Get(774974370)))
                node = new SYSUserGroupTreeNode();
            else if (string.Equals(key, StringTable.Get(774974591)))
                node = new GlobalPartitionGroupTreeNode();
            else
            {
                node = new SegmentTreeNode();
                // A segment is its own Segment, so nodes later added under it can copy the link.
                node.Segment = (SegmentTreeNode)node;
                node.SegmentGuid = node.Guid;
            }
            node.CustomName = name;
            BaseCustomInfo newInfo = InfoCreator.CreateByType(key, node);
            if (newInfo == null)
                return null;

            // A result of -1 aborts with null, before the node is linked anywhere.
            newInfo.Number = GetNewNumber(newInfo.GetType(), this);

            if (newInfo.Number == -1)
                return null;

            if (this.Info != null)
                newInfo.Parent = this.Info;
            node.Info = newInfo;
            node.TypeWeight = newInfo.TypeWeight();
            node.ItemWeight = newInfo.ItemWeight();
            node.ParentNode = this;
            node.ParentGuid = this.Guid;
            if (this.System != null)
            {
                node.System = this.System;
                node.SystemGuid = this.SystemGuid;
            }

            node.RenameNode(name, false);          

            return node;
        }
        #region AddNode
        public override CustomTreeNode AddNode(string name, BaseCustomInfo newInfo)
        {
            CustomTreeNode node;
            // Only HWUserGroup info gives a user-group node; unlike the key overload, any other
            // info becomes a segment.
            if (newInfo is HWUserGroup)
                node = new SYSUserGroupTreeNode();
            else
            {
                node = new SegmentTreeNode();
                node.Segment = (SegmentTreeNode)node;
                node.SegmentGuid = node.Guid;
            }
            BaseCustomInfo info = newInfo;
            if (this.Info != null)
                info.Parent = this.Info;
            // Only a positive TableID is copied to InfoID; Number is kept as given.
            if (info.TableID > 0)
                node.InfoID = info.TableID;
            node.CustomName = name;
            node.Info = info;
            node.TypeWeight = info.TypeWeight();
            node.ItemWeight = info.ItemWeight();
            node.ParentNode = this;
            node.ParentGuid = this.Guid;
            if (this.System != null)
            {
                node.System = this.System;
                node.SystemGuid = this.SystemGuid;
            }
            node.RenameNode(name, false);

            return node;
        }
        #endregion

        public override void RenameNode(string name, bool load)
        {
            CustomName = name;
            if (load == false)
                CustomAddres = Info.Number.ToString();

            Text = string.IsNullOrEmpty(name) ? CustomKey : string.Format(StringTable.Get(774969305), CustomKey, name);
        }

        public bool Load()
        {
            return true;
        }
        public Utils.ITreeHelper TreeHelper
        {
            get { return treeHelper; }
        }
        public void SetTreeHelper(Utils.ITreeHelper helper)
        {
            treeHelper = helper;
        }

        public List<SegmentTreeNode> GetSegments()
        {
            List<SegmentTreeNode> list = new List<SegmentTreeNode>();
            // Direct children only, in Nodes order; segments deeper in the tree are not searched.
            foreach (object o in Nodes)
            {
                if (o is SegmentTreeNode)
                    list.Add((SegmentTreeNode)o);
            }
            return list;
        }
    }
}
