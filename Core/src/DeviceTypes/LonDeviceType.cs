namespace Core.DeviceTypes
{
    /// <summary>
    /// Типы устройств сегмента (байт типа в описании устройства).
    /// </summary>
    public enum LonDeviceType : byte
    {
        /// <summary>
        /// These values are the raw type byte from a device description, so each must stay unique.
        /// </summary>
        dtLonDeviceTypeDevice = 22,
        dtLonDeviceTypeSelector = 23
    }
}
