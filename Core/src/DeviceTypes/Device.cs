namespace Core.DeviceTypes
{
    /// <summary>
    /// Типы адаптеров устройств.
    /// </summary>
    public static class Device
    {
        public const string LON_STRING = "LON";

        /// <summary>Версии прошивки, для которых настраивается раздел, созданный под устройство.</summary>
        public const int STARTING_DEV_FIRMWARE_VERSION = 3;
        /// <summary>
        /// Each device family has its own constant, so they can differ even though they now share
        /// 3.
        /// </summary>
        public const int SRV26S_DEV_FIRMWARE_VERSION = 3;
        public const int LZS_DEV_FIRMWARE_VERSION = 3;
        public const int R3_DEV_FIRMWARE_VERSION = 3;
    }
}
