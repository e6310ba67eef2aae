/*
 * Tree node for a single user, which accepts no children and resets programmed state differently
 * for ordinary and system users. Ordinary users reset through their own segment's controller. In
 * normal work mode, system users reset the controller of every segment under their group's parent
 * node.
 */
using Localization;
using Core.tree.Utils;
using Core.ConfigCreation;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

namespace Core.tree
{
    public class HWUserTreeNode : CustomTreeNode, IProgrammable
    {    
        
        public override void AcceptVisitor<T>(T context, Core.tree.Utils.IVisitor<T> visitor)
        {
            visitor.Visit(context, this);
        }
        /// <summary>
        /// Users hold no children, so every add request returns null.
        /// </summary>
        public override CustomTreeNode AddNode(string name, string key)
        {
            return null;
        }

        public override void RenameNode(string name, bool load)
        {
            CustomName = name;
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

        public HWUser UserInfo
        {
            get
            {
                return (HWUser)Info;
            }
        }
        public bool Load()
        {
            return true;
        }
        public override bool DropProgrammed()
        {
            // Without info there is no user to inspect, so nothing is reset and false is returned.
            if (Info == null)
                return false;

            // For an ordinary user the result is the segment controller's result; a missing
            // segment or controller gives false.
            if (!UserInfo.IsSystemUser)
            {
                base.DropProgrammed();

                SegmentTreeNode node = Segment;

                if (node == null)
                    return false;

                SegmentControlTreeNode segmentController = node.GetSegmentController() as SegmentControlTreeNode;

                if (segmentController != null)
                    return segmentController.DropProgrammed();

            }
            else
            {
                base.DropProgrammed();

                // Outside normal work mode a system user only clears its own state and the method
                // falls through to false.
                if (ConfigModeSingle.GetMode() == Mode.NormalWork )
                {
                    CustomTreeNode group = ParentNode;

                    if (group == null)
                        return false;

                    CustomTreeNode segmentGroup = group.ParentNode;

                    if (segmentGroup == null)
                        return false;

                    // A system user affects every segment beside its group under the same parent,
                    // so each segment's controller is reset; their results are ignored and true is
                    // returned.
                    IEnumerable<SegmentTreeNode> segments = segmentGroup.Nodes.OfType<SegmentTreeNode>();

                    foreach (var item in segments)
                    {
                        SegmentControlTreeNode segmentController = item.GetSegmentController() as SegmentControlTreeNode;

                        if (segmentController != null)
                            segmentController.DropProgrammed();
                    }

                    return true;

                }
            }
        
            return false;
        }




    }
}
