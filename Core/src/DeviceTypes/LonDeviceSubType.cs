namespace Core.DeviceTypes
{
    /// <summary>
    /// Подтипы устройств сегмента.
    /// </summary>
    public enum LonDeviceSubType : byte
    {
        /// <summary>
        /// The underlying type is byte, so every value must fit in 0..255.
        /// </summary>
        dtSelectorLonSAU = 0,
        dtDeviceLonD7025O = 1,
        dtDeviceLonD7027D = 2
    }
}
