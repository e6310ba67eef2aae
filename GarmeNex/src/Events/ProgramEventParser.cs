/*
 * Event parser that suppresses both the partition and the path descriptions by always returning
 * empty strings.
 */
using Core.Events;
using Core.tree;

namespace GarmeNex.Events
{
    internal class ProgramEventParser : BaseBshesEventParser
    {
        public override string GetPartitionDescription(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode)
        {
            return "";
        }

        public override string GetPathDescription(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode, HWUserTreeNode userNode)
        {
            return "";
        }
    }
}
