/*
 * Tree node for a group of system users directly under a system node. The AddNode overloads build
 * HWUserTreeNode children that share this node's system, and return them without adding them to
 * Nodes. RenameNode sets the caption and, outside loading, the address from Info.Number, and
 * DropProgrammed spreads a drop to every segment controller of the parent system.
 */
using System.Linq;
using Core.ConfigCreation;

namespace Core.tree
{
    public class SYSUserGroupTreeNode : CustomTreeNode
    {
        public override void AcceptVisitor<T>(T context, Core.tree.Utils.IVisitor<T> visitor)
        {
            visitor.Visit(context, this);
        }

        /// <summary>
        /// With load false the address is rebuilt from Info.Number, so Number 4 gives "4"; during
        /// loading the stored CustomAddres is kept.
        /// </summary>
        public override void RenameNode(string name, bool load)
        {
            CustomName = name;
            if (load == false)
                CustomAddres = Info.Number.ToString();

            if (string.IsNullOrEmpty(name) == false)
                Text = string.Format(StringTable.Get(774969305), CustomKey, name);
            else
                Text = CustomKey;
        }

        #region AddNode
        /// <summary>
        /// Returns null when InfoCreator cannot create info for key or GetNewNumber yields -1;
        /// RenameNode runs with load false, so the child's address is the number just assigned.
        /// </summary>
        public override CustomTreeNode AddNode(string name, string key)
        {
            CustomTreeNode node = new HWUserTreeNode();
            node.CustomName = name;
            BaseCustomInfo newInfo = InfoCreator.CreateByType(key, node);
            if (newInfo == null)
                return null;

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

        /// <summary>
        /// Keeps the Number already in newInfo instead of allocating one; only a null info gives
        /// null.
        /// </summary>
        public override CustomTreeNode AddNode(string name, BaseCustomInfo newInfo)
        {
            CustomTreeNode node = new HWUserTreeNode();
            BaseCustomInfo info = newInfo;
            if (info == null)
                return null;
            if (this.Info != null)
                info.Parent = this.Info;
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

        public bool Load()
        {
            return true;
        }

        /// <summary>
        /// Always calls the base first; outside Mode.NormalWork or without a parent it returns
        /// false, otherwise each SegmentTreeNode child of the parent that has a controller gets
        /// DropProgrammed, whose results are ignored.
        /// </summary>
        public override bool DropProgrammed()
        {
            base.DropProgrammed();
            if (ConfigModeSingle.GetMode() != Mode.NormalWork)
                return false;

            CustomTreeNode system = ParentNode;
            if (system == null)
                return false;

            var segments = system.Nodes.OfType<SegmentTreeNode>();

            foreach (SegmentTreeNode segment in segments)
            {
                var control = segment.GetSegmentController();
                if (control != null)
                {
                    control.DropProgrammed();
                }
            }

            return true;
        }
    }
}
