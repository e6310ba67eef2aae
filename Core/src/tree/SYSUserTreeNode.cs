/*
 * User node under a system user group; dropping its programmed state also drops it on each segment
 * controller of the system two levels up, from user to group to system. Outside Mode.NormalWork it
 * returns true after only the base call, and a missing group or system gives false.
 */
using System.Linq;
using Core.ConfigCreation;

namespace Core.tree
{
    public class SYSUserTreeNode : HWUserTreeNode
    {
        public override bool DropProgrammed()
        {
            base.DropProgrammed();
            if (ConfigModeSingle.GetMode() != Mode.NormalWork)
                return true;

            CustomTreeNode group = ParentNode;

            if (group == null)
                return false;

            CustomTreeNode system = group.ParentNode;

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
