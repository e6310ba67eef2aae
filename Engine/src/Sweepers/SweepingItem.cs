/*
 * Defines sweeper categories and delegate shapes for per-segment start and stop notices, for item
 * events with partition, sensor and code numbers and a restore flag, and for data-change notices.
 */
using System;
using Core.Managment;

namespace Engine.Sweepers
{
    public enum SweeperType
    {
        Partition,
        PartitionGroup,
        RelayGroup,
        Extinguishers,
        Devices
    }


    public delegate void ItemEvent(Guid segmentGuid, int partition, int sensor, int code, bool isEventRestore);
    
    
    public delegate void ChangeData(ManagmentDictionary data, BaseManagmentInfo info);

    public delegate void Start(Guid segmentGuid);

    public delegate void Stop(Guid segmentGuid);

}
