using System.Collections.Generic;

using Core.tree;

namespace Core.Programmers
{
    public abstract class AbstractSegmentProg : BaseProgrammer
    {
        public abstract bool LoadWirelEx(DeviceTreeNode rropNode, string fileName);
        public abstract bool ReloadWirelEx(DeviceTreeNode rropNode, string fileName);
        public abstract Dictionary<CustomTreeNode, DataMap> GetDevicesDescriptors(DeviceTreeNode ksNode, DeviceTreeNode currentRrop);
        public abstract Dictionary<CustomTreeNode, DataMap> GetPartitionsDescriptors(DeviceTreeNode ksNode, DeviceTreeNode currentRrop);
        public abstract Dictionary<CustomTreeNode, DataMap> GetPartitionGroupsDescriptors(DeviceTreeNode ksNode, DeviceTreeNode currentRrop);
        public abstract Dictionary<CustomTreeNode, DataMap> GetRelayGroupsDescriptors(DeviceTreeNode ksNode, DeviceTreeNode currentRrop);
        public abstract Dictionary<CustomTreeNode, DataMap> GetUsersDescriptors(DeviceTreeNode ksNode, DeviceTreeNode currentRrop);
        public abstract Dictionary<CustomTreeNode, DataMap> GetUserGroupsDescriptors(DeviceTreeNode ksNode, DeviceTreeNode currentRrop);
        public abstract bool ProcessDevicesDescriptorsToString(Dictionary<CustomTreeNode, DataMap> maps);
        public abstract bool ProcessDevicesDescriptorsToArray(Dictionary<CustomTreeNode, DataMap> maps);
        public abstract bool BuildSegment(DeviceTreeNode node, bool itIsImport);
        public abstract bool SynchronizeSegment(DeviceTreeNode node, bool itIsImport);
        public abstract bool SynchronizeConfig(DeviceTreeNode ksNode, DeviceTreeNode node);
        public abstract void DeleteUnusedIDs();
    }
}
