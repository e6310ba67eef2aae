namespace Core.DeviceTypes
{
    /// <summary>
    /// Типы адаптеров устройств.
    /// </summary>
    public static class Device
    {
        public const string LON_STRING = "LON";
    }
}
