/*
 * When a Bshes8TrailTreeNode is edited in the BshsSystem properties form, the controller is told
 * of a link change, given the parent's Guid and a one-element array holding the trail's own Guid.
 */
using Telvanor.GUI.Common.TreeEnvironment;
using Core.tree;

namespace Telvanor.GUI.Common.Visitors.PropertiesForm.BshsSystem
{
    internal sealed class EditVisitor : CommonEditVisitor
    {
        public EditVisitor(Engine.DataController controller, int viewMode) : base(controller, viewMode)
        {
        }

        public override void Visit(TreeEntity e, Bshes8TrailTreeNode node)
        {
            Controller.NodeLinksChange(this, node.ParentGuid, new[] { node.Guid });
        }
    }
}
