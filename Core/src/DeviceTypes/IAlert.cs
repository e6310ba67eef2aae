using System;
using System.Collections;
using System.Collections.Generic;

namespace Core.DeviceTypes
{
    /// <summary>
    /// Режим тревоги. Включить только одну группу реле или включить нужные реле независимо от групп
    /// </summary>
    public enum AlertMode { RelayGroup=1, AlertZone }
    
    /// <summary>
    /// AlertMode starts at 1, so default(AlertMode), which is 0, names neither RelayGroup nor
    /// AlertZone.
    /// </summary>
    public interface IAlert
    {
        /// <summary>
        /// Each group maps a guid to an int.
        /// </summary>
        IDictionary<Guid, int> GetGroup(int index);
        void SetMode(AlertMode newMode);
        AlertMode GetMode();
        IDictionary<int, string> GetDelays();
        void SetTextValue(string title);
        void SetRelayGroup(int relayGroup);
    }
}
