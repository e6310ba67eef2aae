/*
 * Supplies display text for system, assembly-block and segment-device nodes in the BshsSystem
 * properties form by assigning an address-and-name decorator to DescriptionContext.NodeText.
 */
using Core.Common.Descriptions;
using Core.tree;
using Engine.Controls.Common;
using Engine.Utils.TextGenerators;
using Localization;

namespace Telvanor.GUI.Common.Visitors.PropertiesForm.BshsSystem
{
    internal sealed class DescriptionVisitor : CommonDescriptionVisitor
    {
        public DescriptionVisitor(int viewMode, Engine.DataController controller)
            : base(viewMode, controller)
        {
        }

        public override void Visit(DescriptionContext e, SystemTreeNode node)
        {
            e.NodeText = new StaticFirstKeyDecorator(node.CustomAddres,
                                                     LocString.KeyToString("System"),
                                                     node.CustomName);
        }

        public override void Visit(DescriptionContext e, SegmentControlTreeNode node)
        {
            // Unlike the general PropertiesForm visitor, segment control nodes here get the fixed
            // localized AssemblyBlock key with their custom address and name, instead of
            // NodeTextGenerator.FirstAddress.
            e.NodeText = new FirstAddressDecorator(node.CustomAddres,
                                                   LocString.KeyToString("AssemblyBlock"),
                                                   node.CustomName);
        }

        public override void Visit(DescriptionContext e, SegmentDevTreeNode node)
        {
            e.NodeText = NodeTextGenerator.FirstAddress(node);
        }
    }
}
