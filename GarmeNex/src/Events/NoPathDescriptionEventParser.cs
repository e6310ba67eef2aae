/*
 * Event parser that never produces a path description. It reports a partition only for a narrow
 * case: partition 1 to 7 on sensor 1.
 */
using Core.Events;
using Core.tree;

namespace GarmeNex.Events
{
    internal class NoPathDescriptionEventParser : BaseBshesEventParser
    {
        public override string GetPathDescription(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode, HWUserTreeNode userNode)
        {
            return "";
        }

        public override string GetPartitionDescription(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode)
        {
            // For example, partition 3 with sensor number 1 yields "3". Partition 0 or 8, or any
            // other sensor number, yields "".
            if (desc.GetPartition() > 0 && desc.GetPartition() < 8 && desc.GetSensorNumber() == 1)
                return desc.GetPartition().ToString();
            return "";
        }
    }
}
