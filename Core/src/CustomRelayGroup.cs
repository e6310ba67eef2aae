/*
 * Base for relay groups: in normal work mode, adding or removing a child link calls DropProgrammed
 * on the nearest SegmentDevTreeNode above the child. Its item weight places groups by their
 * segment's number.
 */
using System.ComponentModel;
using Core.Attributes;
using Core.DeviceTypes;
using Core.tree;
using Localization.Attributes;

namespace Core
{
	public abstract class CustomRelayGroup : BaseLinkedInfo
	{
		[DisplayNameLoc("@+CustomRelayGroupID684")]
		[ReadOnly(true)]
		[PropertyOrder(120)]
		[CategoryLoc("@+BaseRelayID87")]
		public override int Number
		{
			get { return base.Number; }
			set { base.Number = value; }
		}

		static void DropProgrammedOnSaveSche(CustomTreeNode ctn)
		{
			if (ConfigCreation.ConfigModeSingle.GetMode() != ConfigCreation.Mode.NormalWork)
				return;

			SegmentDevTreeNode ssdt = null;
			// Walks up from the node itself, stopping before the node whose Parent is null, so
			// that top node is never checked.
			for (CustomTreeNode ctn1 = ctn; ctn1.Parent != null; ctn1 = ctn1.ParentNode)
            	if (ctn1 is SegmentDevTreeNode)
            	{
            		ssdt = ctn1 as SegmentDevTreeNode;
            		break;
            	}

			if (ssdt != null)
				ssdt.DropProgrammed();
		}

		public override void AddChildLink(CustomTreeNode ownerNode, CustomTreeNode childNode)
		{
			// The base link update runs first, and only then is the segment dropped.
			base.AddChildLink(ownerNode, childNode);
			DropProgrammedOnSaveSche(childNode);
		}

		public override void RemoveChildLink(CustomTreeNode ownerNode, CustomTreeNode childNode)
		{
			base.RemoveChildLink(ownerNode, childNode);
			DropProgrammedOnSaveSche(childNode);
		}

		public override int TypeWeight()
		{
			return 1100;
		}

		public override int ItemWeight()
		{
			if (Owner != null && Owner.Segment != null)
				return 200000 + Owner.Segment.Info.Number * 1000 + base.ItemWeight();
			return base.ItemWeight();
		}
	}
}
