/*
 * Supplies node display text for the MshsSystem properties form using OnlyKeyDecorator, which is
 * given a key and the custom name but no address.
 */
using Core.Common.Descriptions;
using Core.tree;
using Engine.Controls.Common;
using Engine.Utils.TextGenerators;
using Localization;

namespace Telvanor.GUI.Common.Visitors.PropertiesForm.MshsSystem
{
    internal sealed class DescriptionVisitor : CommonDescriptionVisitor
    {
        public DescriptionVisitor(int viewMode, Engine.DataController controller)
            : base(viewMode, controller)
        {
        }

        public override void Visit(DescriptionContext e, SystemTreeNode node)
        {
            e.NodeText = new OnlyKeyDecorator(LocString.KeyToString("System"), node.CustomName);
        }
        
        public override void Visit(DescriptionContext e, SegmentControlTreeNode node)
        {
                e.NodeText = new OnlyKeyDecorator(LocString.KeyToString("AssemblyBlock"), node.CustomName);
        }

        public override void Visit(DescriptionContext e, SegmentDevTreeNode node)
        {
            // Device nodes use their own CustomKey, while system and assembly-block nodes above
            // use fixed localized keys.
            e.NodeText = new OnlyKeyDecorator(node.CustomKey, node.CustomName);
        }
    }
}
