using System;

namespace Core.DeviceTypes
{
    /// <summary>
    /// Прибор сети, который передает события и состояние своих зон контроллеру сегмента
    /// </summary>
    [Serializable]
    public abstract class LonCommunicator : LonDevice
    {
    }
}
