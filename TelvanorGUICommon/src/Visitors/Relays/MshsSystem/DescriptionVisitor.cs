/*
 * Chooses display text for MSHS relay views. A segment control shows the localized module-type
 * text and its name. Segment devices use first-address text. Relay outputs use first-key text with
 * the localized RV8 type, except when the parent has exactly one relay.
 */
using Localization;
using Core.Common.Descriptions;
using Core.tree;
using Engine.Utils.TextGenerators;
using Engine.Controls.Common;

namespace Telvanor.GUI.Common.Visitors.Relays.MshsSystem
{
    public sealed class DescriptionVisitor : CommonDescriptionVisitor
    {
        public DescriptionVisitor(int viewMode, Engine.DataController controller)
            : base(viewMode, controller)
        {
        }

        public override void Visit(DescriptionContext e, SegmentControlTreeNode n)
        {
            e.NodeText = new OnlyKeyDecorator(LocString.KeyToString("Device_Type_MSHSModulVC"), n.CustomName);
        }

        public override void Visit(DescriptionContext e, SegmentDevTreeNode n)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(n);
        }

        public override void Visit(DescriptionContext e, RelayOutputNode n)
        {
            int count;
            if (n.ParentNode != null && n.ParentNode.Info.HasOwnRelays(out count))
            {
                // The cast gives both branches of the conditional a common type. With count 1, the
                // relay is shown under its parent's address with its own key instead of the RV8
                // type text.
                e.NodeText = (count > 1) ? (CustomTextDecorator)new FirstKeyDecorator(n.CustomAddres, LocString.KeyToString("Device_Type_RV8"), n.CustomName) : new FirstAddressDecorator(n.ParentNode.CustomAddres, n.CustomKey, n.CustomName);
                return;
            }
            e.NodeText = new FirstKeyDecorator(n.CustomAddres, LocString.KeyToString("Device_Type_RV8"), n.CustomName);
        }
    }

}
