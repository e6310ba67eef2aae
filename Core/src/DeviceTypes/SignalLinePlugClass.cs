using System;

namespace Core.DeviceTypes
{
    /// <summary>
    /// Базовый класс устройств, включаемых в сигнальную линию (шлейф) контроллера.
    /// </summary>
    [Serializable]
    public abstract class SignalLinePlugClass : LonDevice
    {
    }
}
