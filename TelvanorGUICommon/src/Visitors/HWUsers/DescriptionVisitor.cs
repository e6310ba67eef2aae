/*
 * Sets the display text for hardware users: a user whose parent node is a SYSUserGroupTreeNode
 * gets a CustomStaticDecorator built from its address, the localized string at key index 0 and its
 * name, using FirstKey style and AllChengable members; every other user keeps the base visitor's
 * text.
 */
using System.Windows.Forms;
using Core.Common.Descriptions;
using Core.tree;
using Core.tree.Utils;
using Engine.Controls.Common;
using Engine.Utils.TextGenerators;
using Localization;

namespace Telvanor.GUI.Common.Visitors.HWUsers {
    public sealed class DescriptionVisitor : CommonDescriptionVisitor {
        public DescriptionVisitor(int viewMode, Engine.DataController controller) : base(viewMode, controller) {
        }

        public override void Visit(DescriptionContext context, HWUserTreeNode node) {
            if (context.ParentNode is SYSUserGroupTreeNode) {
                context.NodeText = new CustomStaticDecorator(node.CustomAddres, LocString.KeyToString(0), node.CustomName,
                    CustomStaticDecorator.Style.FirstKey, CustomStaticDecorator.StaticMember.AllChengable
                    );
            } else {
                base.Visit(context, node);
            }
        }
    }
}
