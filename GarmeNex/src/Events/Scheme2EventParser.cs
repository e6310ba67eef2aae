/*
 * Event parser whose path description is the text label of the user node, or empty when the event
 * has no user node.
 */
using Core.Events;
using Core.tree;
using Engine.Utils.TextGenerators;

namespace GarmeNex.Events
{
    internal class Scheme2EventParser : BaseBshesEventParser
    {
        public override string GetPathDescription(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode, HWUserTreeNode userNode)
        {
            if (userNode == null) return "";
            return TextDecorator.Run(userNode);
        }
    }
}
