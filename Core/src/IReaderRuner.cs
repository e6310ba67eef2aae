using System;
using System.Collections.Generic;

using Core.Common;
using Core.tree;

namespace Core
{   
    /// <summary>
    /// Starts readers for one segment or for several. getLastEvent supplies a short value for each
    /// guid.
    /// </summary>
    public interface IReaderRuner
    {
        /// <summary>
        /// Запуск/переподключение читателя сегмента и опросченика вирл. линии
        /// </summary>
        /// <param name="guid">rrop или virtual line</param>
        /// <returns></returns>
        StateReaderStartResult Start(Guid guid, IDictionary<Guid, BaseDeviceStateReader> readers, bool needEventsSync, Func<Guid, short> getLastEvent);
        /// <summary>
        /// Batch form of Start; it returns one result per guid.
        /// </summary>
        IDictionary<Guid, StateReaderStartResult> Start(IEnumerable<Guid> guids, IDictionary<Guid, BaseDeviceStateReader> readers, bool needEventsSync, Func<Guid, short> getLastEvent);
        /// <summary>
        /// The CRC check is made per segment guid.
        /// </summary>
        bool IsCRCCorrect(Guid segmentGuid);
    }
}
