/*
 * Tree node for a signal line that holds at most 16 StartSigLineDevTreeNode children numbered 1 to
 * 16. The key-based AddNode resolves the key to a type through DevFactory and takes the lowest
 * free number from GetFreeNumber. Both overloads finish in InitChildNode, which sets up the child
 * and then drops the programmed state on this node and, when that succeeds, on its parent.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Core.tree.Utils;
using Localization;
using Core.Exceptions;
using System.Linq;
using Core.DeviceTypes;

namespace Core.tree
{
    public class LineS1TreeNode : CustomTreeNode
    {
        public override void AcceptVisitor<T>(T context, Core.tree.Utils.IVisitor<T> visitor)
        {
            visitor.Visit(context, this);
        }

        public override void RenameNode(string name, bool load)
        {
            CustomName = name;
            // The label is always the localized text, whatever name is passed.
            Text = LS.Instance.Haux;   
        }

        public override CustomTreeNode AddNode(string name, string key)
        {
            System.Type _type = DevFactory.Instance.GetCustomInfoTypeByKey(key);
            // Keys whose type does not derive from SignalLinePlugClass are refused with null.
            if (!_type.IsSubclassOf(typeof(SignalLinePlugClass)))
                return null;
            // The limit is checked before any info is created, so a 17th device throws
            // MaxElementCountExceededException.
            if (Nodes.OfType<StartSigLineDevTreeNode>().Count() >= 16)
                throw new MaxElementCountExceededException(LocString.KeyToString("e7fe54c1-7c37-ed96-c85f-b342f85da657"), 16);

            CustomTreeNode node = new StartSigLineDevTreeNode();
            BaseCustomInfo newInfo = InfoCreator.CreateByType(key, node);
            newInfo.Number = GetFreeNumber();
            return InitChildNode(name, node, newInfo);
        }

        public override CustomTreeNode AddNode(string name, BaseCustomInfo newInfo)
        {
            if (Nodes.OfType<StartSigLineDevTreeNode>().Count() >= 16)
                throw new MaxElementCountExceededException(LocString.KeyToString("e7fe54c1-7c37-ed96-c85f-b342f85da657"), 16);

            return InitChildNode(name, new StartSigLineDevTreeNode(), newInfo);
        }

        /// <summary>
        /// The child info receives this line's number as its DeviceNumber, so the info passed in
        /// must be a DeviceCustomInfo.
        /// </summary>
        private CustomTreeNode InitChildNode(string name, CustomTreeNode node, BaseCustomInfo info)
		{
			((DeviceCustomInfo)info).DeviceNumber = Info.Number;

			if (Info!=null)
				info.Parent = Info;

			node.CustomName = name;
			// The address is set here directly from the info number, before RenameNode runs.
			node.CustomAddres = info.Number.ToString();
			node.Info = info;
			node.TypeWeight = info.TypeWeight();
			node.ItemWeight = info.ItemWeight();
			node.ParentNode = this;
			node.ParentGuid = Guid;
			if (System != null)
			{
				node.System=System;
				node.SystemGuid= SystemGuid;
			}
			if (Segment != null)
			{
				node.Segment = Segment;
				node.SegmentGuid = SegmentGuid;
			}

			node.RenameNode(name, false);
            // Adding a device changes the line, so the programmed state of this node and its
            // parent is cleared.
            DropProgrammed();
			return node;
		}

        private int GetFreeNumber()
        {
            List<int> num = new List<int>();
            // Candidates are 1 to 16 minus the numbers of existing devices; the first one left is
            // the lowest free number, e.g. used 1, 2 and 4 gives 3.
            for (int i = 1; i <= 16; i++)
            {
                num.Add(i);
            }
            foreach (TreeNode node in Nodes)
            {
                StartSigLineDevTreeNode dev = node as StartSigLineDevTreeNode;
                if (dev != null)
                    num.Remove(dev.Info.Number);
            }
            if (num.Count == 0)
                throw new MaxElementCountExceededException(LocString.KeyToString("e7fe54c1-7c37-ed96-c85f-b342f85da657"), 16);
            
            return num[0];
        }

        public override bool DropProgrammed()
        { 
            // The parent is reset only when the base reset reports success.
            if(base.DropProgrammed())
                return ParentNode.DropProgrammed();

            return false;
        }
    }
}
