/*
 * Tree node for a user group: it creates user child nodes, links existing user nodes to the group,
 * labels itself from its info number and resets programmed state through the segment controller.
 * Both AddNode overloads fill a new child the same way. They attach the child info to this node's
 * info as parent, copy weights, parent, system and segment references, then call RenameNode with
 * load false so the address is rebuilt from the info number.
 */
using System;
using System.Windows.Forms;

namespace Core.tree
{
    public class HWUserGroupTreeNode : CustomTreeNode
    {
        /// <summary> Информация об объекте </summary>
        public HWUserGroup GroupInfo 
		{
			get 
			{ 
				return (HWUserGroup)Info; 
			}
		}

        /// <summary> Добавление ссылки на экземпляр пользователя </summary>
        /// <param name="node"> Экземпляр пользователя </param>
        public bool AddEntity(HWUserTreeNode node)
		{
			// Links are kept only when the info is a BaseLinkedInfo; a user already linked by Guid
			// is not added again and false is returned.
			BaseLinkedInfo linkedInfo = Info as BaseLinkedInfo;
			if (linkedInfo != null && !linkedInfo.ContainChildLink(node.Guid))
			{
				linkedInfo.AddChildLink(this,node);
				return true;
			}
			return false;
		}
		public override CustomTreeNode AddNode(string name, BaseCustomInfo newInfo)
		{
			// An info whose Key equals this particular key gets a Bshes8HWUserTreeNode; any other
			// key gets a plain HWUserTreeNode.
			HWUserTreeNode node = (newInfo.Key == "9980283d-c637-3914-9813-6a4bdb1f8f7d")? new Bshes8HWUserTreeNode():new HWUserTreeNode();
			if (Info!=null)
                newInfo.Parent = Info;
			node.CustomName = name;
			node.Info = newInfo;
			node.TypeWeight = newInfo.TypeWeight();
			node.ItemWeight = newInfo.ItemWeight();
			node.ParentNode = this;
			node.ParentGuid =  Guid;
			if (System != null)
			{
				node.System=System;
				node.SystemGuid= SystemGuid;
			}
			if (Segment != null)
			{
				node.Segment=Segment;
				node.SegmentGuid=SegmentGuid;
			}
			node.RenameNode(name, false);
			return node;
		}
		public override CustomTreeNode AddNode(string name, string key)
		{
            CustomTreeNode node = null;
            BaseCustomInfo newInfo = null;
            // Only this one key creates a child; for any other key node stays null and the method
            // returns null. The new info is numbered by GetNewNumber against this group.
            if (key == "9980283d-d6e4-318f-9e39-b53ba2f14b01")
            {
                node = new HWUserTreeNode();
                newInfo = InfoCreator.CreateByType(key, node);
                newInfo.Number = GetNewNumber(newInfo.GetType(), this);
            }
			if (node == null)
                return null;
			if (Info!=null)
				newInfo.Parent = Info;
			node.CustomName = name;
			node.Info = newInfo;
            // The new user records the group's number, read from this group's info, so Info must
            // be set here.
            if (key == "9980283d-d6e4-318f-9e39-b53ba2f14b01")
                ((HWUserTreeNode)node).UserInfo.GroupNumber = Info.Number;
			node.TypeWeight = newInfo.TypeWeight();
			node.ItemWeight = newInfo.ItemWeight();
			node.ParentNode = this;
			node.ParentGuid =  Guid;
			if (System != null)
			{
				node.System=System;
				node.SystemGuid= SystemGuid;
			}
			if (Segment != null)
			{
				node.Segment=Segment;
				node.SegmentGuid=SegmentGuid;
			}
			node.RenameNode(name, false);
			return node;
		}

        public override void RenameNode(string name, bool load)
        {
            CustomName = name;
            // On load the stored address is kept; otherwise it is rebuilt from the info number,
            // e.g. Number 5 gives address "5".
            if (!load)
            {
                int addInt = Info.Number;
                CustomAddres = addInt.ToString();
            }
           
            if (!string.IsNullOrEmpty(name))
                Text = string.Format("{0}: {1}", CustomKey, name);
            else
                Text = CustomKey;
        }

        public override void AcceptVisitor<T>(T context, Core.tree.Utils.IVisitor<T> visitor)
        {
            visitor.Visit(context, this);
        }
        public bool Load()
        {
            return true;
        }
        /// <summary>
        /// Resetting is handed to the segment's controller; with no segment, or a controller that
        /// is not a SegmentControlTreeNode, the result is false.
        /// </summary>
        public override bool DropProgrammed()
        {
            SegmentTreeNode node = Segment;

            if (node == null)
                return false;

            SegmentControlTreeNode segmentController = node.GetSegmentController() as SegmentControlTreeNode;

            if (segmentController != null)
                return segmentController.DropProgrammed();

            return false;
        }
    }
}
