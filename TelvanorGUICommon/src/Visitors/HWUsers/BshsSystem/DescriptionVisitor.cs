/*
 * Sets the display text for three node kinds: each override replaces context.NodeText with a
 * decorator built from the node's CustomAddres, a localized string fetched by a fixed key index,
 * and CustomName. Segment controllers use FirstAddressDecorator, while user groups and users share
 * StaticFirstKeyDecorator and differ only in key index.
 */
using System.Windows.Forms;
using Core.Common.Descriptions;
using Core.tree;
using Core.tree.Utils;
using Engine.Controls.Common;
using Engine.Utils.TextGenerators;
using Localization;

namespace Telvanor.GUI.Common.Visitors.HWUsers.BshsSystem {
    public sealed class DescriptionVisitor : CommonDescriptionVisitor {
        public DescriptionVisitor(int viewMode, Engine.DataController controller) : base(viewMode, controller) {
        }

        public override void Visit(DescriptionContext context, SegmentControlTreeNode node) {
            // No base call is made, so whatever the base visitor would produce for this node is
            // replaced entirely.
            context.NodeText = new FirstAddressDecorator(
                node.CustomAddres, LocString.KeyToString(0), node.CustomName);
        }

        public override void Visit(DescriptionContext context, HWUserGroupTreeNode node) {
            context.NodeText = new StaticFirstKeyDecorator(node.CustomAddres, LocString.KeyToString(1), node.CustomName);
        }

        public override void Visit(DescriptionContext context, HWUserTreeNode node) {
            context.NodeText = new StaticFirstKeyDecorator(node.CustomAddres, LocString.KeyToString(2), node.CustomName);
        }
    }
}
