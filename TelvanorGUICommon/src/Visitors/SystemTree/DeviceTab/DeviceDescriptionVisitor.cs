/*
 * Chooses the text shown for device-tab nodes by setting DescriptionContext.NodeText for each node
 * type. Most device kinds show their first address and segment controls show a fixed localized
 * key. Trail and start-relay nodes show a number derived from Info.Number, or only their custom
 * key.
 */
using Core.Common.Descriptions;
using Core.tree;
using Engine.Utils.TextGenerators;
using Localization;
using Engine.Controls.Common;

namespace Telvanor.GUI.Common.Visitors.SystemTree.DeviceTab
{
    internal sealed class DeviceDescriptionVisitor : CommonDescriptionVisitor
    {
        public DeviceDescriptionVisitor(int viewMode, Engine.DataController controller)
            : base(viewMode, controller)
        {
        }

        public override void Visit(DescriptionContext e, SegmentControlTreeNode node)
        {
            // Every segment control node gets the same localized key text, whatever its own data.
            e.NodeText = NodeTextGenerator.OnlyKey(Localization.LocString.KeyToString(Args.Common.LocalizationKeys.A_ALL_1_0));
        }
        public override void Visit(DescriptionContext e, SegmentDevTreeNode node)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(node);
        }
        public override void Visit(DescriptionContext e, StreletcSensorTreeNode node)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(node);
        }
        public override void Visit(DescriptionContext e, RelayOutputNode node)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(node);
        }
        public override void Visit(DescriptionContext e, Bshes8TrailTreeNode node)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(node);
        }
        public override void Visit(DescriptionContext e, BSLChildTreeNode node)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(node);
        }
        public override void Visit(DescriptionContext e, RropTrailTreeNode node)
        {
            // The displayed number is Info.Number minus 45, so Number 46 shows as 1.
            var graphicNumber = node.Info.Number - 45;
            e.NodeText = new CustomStaticDecorator(graphicNumber.ToString(), node.Info.TypeName, node.CustomName, CustomStaticDecorator.Style.FirstKey, CustomStaticDecorator.StaticMember.Key);
        }
        public override void Visit(DescriptionContext e, StartTrailTreeNode node)
        {
            // Numbers up to 10 show Number minus 8 (9 becomes 1, 10 becomes 2); higher numbers
            // show only the custom key and name.
            if (node.Info.Number <= 10)
            {
                var graphicNumber = node.Info.Number - 8;
                e.NodeText = new StaticNumberDecorator(graphicNumber.ToString(), node.CustomKey, node.CustomName);
            }
            else
            {
                e.NodeText = new OnlyKeyDecorator(node.CustomKey, node.CustomName);
            }
        }
        public override void Visit(DescriptionContext e, StartSigLineDevTreeNode node)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(node);
        }
        public override void Visit(DescriptionContext e, StartRelayNode node)
        {
            // Numbers up to 4 use the base description and 5 shows only the key. Numbers 6 to 8
            // show Number minus 5 (6 becomes 1, 8 becomes 3). Above 8 no branch runs, and NodeText
            // keeps the value it had on entry.
            if (node.Info.Number <= 4)
            {
                base.Visit(e, node);
            }
            else if (node.Info.Number == 5)
            {
                e.NodeText = new OnlyKeyDecorator(node.CustomKey, node.CustomName);
            }
            else if (node.Info.Number > 5 && node.Info.Number <= 8)
            {
                var graphicNumber = node.Info.Number - 5;
                e.NodeText = new StaticNumberDecorator(graphicNumber.ToString(), node.CustomKey, node.CustomName);
            }
        }
    }
}
