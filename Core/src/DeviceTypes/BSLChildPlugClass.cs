using System;

namespace Core.DeviceTypes
{
    /// <summary>
    /// Устройство сигнальной линии с собственными локальными разделами.
    /// </summary>
    [Serializable]
    public abstract class BSLChildPlugClass : SignalLinePlugClass
    {
        /// <summary>Перенумеровать локальные разделы устройства при смене номера раздела.</summary>
        public virtual void ReinitPartitions(int oldPartition, int newPartition)
        {
            // An oldPartition of -1 moves the device to newPartition whatever partition it is in.
            // Otherwise only a device in oldPartition moves.
            if (LocalPartition == oldPartition || oldPartition == -1)
                LocalPartition = newPartition;
        }
    }
}
