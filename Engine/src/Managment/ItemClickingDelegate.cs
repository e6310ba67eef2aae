/*
 * Declares a click callback carrying a set of Guids and a double-click flag, and a per-segment
 * start/stop monitoring contract.
 */
using System;
using System.Collections.Generic;

namespace Engine.Managment
{
    public delegate void ItemsClick(object sender, ICollection<Guid> guids, bool doubleClick);

    public interface IMonitoringManager
    {
        void StartMonitoring(Guid segmentGuid);
        void StopMonitoring(Guid segmentGuid);
    }
}
