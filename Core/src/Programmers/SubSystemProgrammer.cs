/*
 * Subsystem programmer base whose descriptor getters each take a list of tree nodes and return
 * DataMaps keyed by CustomTreeNode. It also lists the partition numbers of a numbered partition
 * group and gives the maps for clearing a device. Unlike AbstractSegmentProg, nothing here has a
 * default body, so every concrete subclass must implement all of these as well as the inherited
 * BaseProgrammer members.
 */
using System.Collections.Generic;

using Core.tree;

namespace Core.Programmers
{
    public abstract class SubSystemProgrammer : BaseProgrammer
    {
        public abstract List<int> GetPartitionGroupСontainPartitions(int partitionGroupNumber);
        public abstract Dictionary<CustomTreeNode, DataMap> GetDevicesDescriptors(List<CustomTreeNode> nodes);
        public abstract Dictionary<CustomTreeNode, DataMap> GetPartitionsDescriptors(List<CustomTreeNode> nodes);
        public abstract Dictionary<CustomTreeNode, DataMap> GetPartitionGroupsDescriptors(List<CustomTreeNode> nodes);
        public abstract Dictionary<CustomTreeNode, DataMap> GetRelayGroupsDescriptors(List<CustomTreeNode> nodes);
        public abstract Dictionary<CustomTreeNode, DataMap> GetUsersDescriptors(List<CustomTreeNode> nodes);
        public abstract Dictionary<CustomTreeNode, DataMap> GetUserGroupsDescriptors(List<CustomTreeNode> nodes);
        public abstract List<DataMap> GetClearDeviceMap();
    }
}
