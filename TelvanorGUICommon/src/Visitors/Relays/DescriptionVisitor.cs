/*
 * Chooses the display text for relay-view nodes. Segment controls, segment devices and sensors use
 * first-address text, and extinguisher zones use first-key text. Relay outputs and BR3 relays
 * switch on how many relays their parent reports. Start relays switch on their Info.Number.
 */
using Engine.Utils.TextGenerators;
using Core.Common.Descriptions;
using Core.tree;
using Localization;
using Engine.Controls.Common;

namespace Telvanor.GUI.Common.Visitors.Relays
{
    public sealed class DescriptionVisitor : CommonDescriptionVisitor
    {
        public DescriptionVisitor(int viewMode, Engine.DataController controller)
            : base(viewMode, controller)
        {
        }

        public override void Visit(DescriptionContext context, SegmentControlTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstAddress(node);
        }

        public override void Visit(DescriptionContext context, SegmentDevTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstAddress(node);
        }

        public override void Visit(DescriptionContext context, RelayOutputNode node)
        {
            int count;
            if (node.ParentNode != null && node.ParentNode.Info.HasOwnRelays(out count))
            {
                // With exactly one own relay (count 1), the parent's address is combined with the
                // relay's own key and name in FirstKey style, with Number as the static member.
                context.NodeText = (count > 1) ? NodeTextGenerator.FirstKey(node) : new CustomStaticDecorator(node.ParentNode.CustomAddres, node.CustomKey, node.CustomName, CustomStaticDecorator.Style.FirstKey, CustomStaticDecorator.StaticMember.Number);
                return;
            }
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public override void Visit(DescriptionContext context, ExtinguisherZoneTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public override void Visit(DescriptionContext context, BR3RelayNode node)
        {
            int count;
            if (node.ParentNode != null && node.ParentNode.Info.HasOwnRelays(out count))
            {
                // Unlike relay outputs, a single BR3 relay takes both its address and its key from
                // the parent, and only its name from itself.
                context.NodeText = (count > 1) ? NodeTextGenerator.FirstKey(node) : new CustomStaticDecorator(node.ParentNode.CustomAddres, node.ParentNode.CustomKey, node.CustomName, CustomStaticDecorator.Style.FirstKey, CustomStaticDecorator.StaticMember.Number);
                return;
            }
            context.NodeText = NodeTextGenerator.FirstKey(node);
        }

        public override void Visit(DescriptionContext context, StartRelayNode node)
        {
            // Numbers up to 4, including zero or negative ones, keep the node's own address in
            // static first-key form.
            if (node.Info.Number <= 4)
            {
                context.NodeText = new StaticFirstKeyDecorator(node.CustomAddres, node.CustomKey, node.CustomName);
                return;
            }

            if (node.Info.Number == 5)
            {
                // Number 5 shows only the key and name, with no address part.
                context.NodeText = new OnlyKeyDecorator(node.CustomKey, node.CustomName);
                return;
            }

            if (node.Info.Number > 5 && node.Info.Number <= 8)
            {
                // Numbers 6 to 8 replace the address with Number minus 5, so 6 gives "1" and 8
                // gives "3". Any number above 8 matches no branch and leaves NodeText unchanged.
                context.NodeText = new StaticFirstKeyDecorator((node.Info.Number - 5).ToString(), node.CustomKey, node.CustomName);
                return;
            }
        }

        public override void Visit(DescriptionContext context, StreletcSensorTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstAddress(node);
        }

    }

}
