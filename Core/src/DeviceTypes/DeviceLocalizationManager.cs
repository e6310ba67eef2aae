namespace Core.DeviceTypes
{
    /// <summary>
    /// Локализованные названия типов устройств (из таблицы типов устройств).
    /// </summary>
    public static class DeviceLocalizationManager
    {
        public static string GetDeviceNameByKey(string key)
        {
            // The key must be registered in the device collection, because its description is used
            // directly.
            return DevFactory.Instance.GetDevicesCollection().GetDeviceDescription(key).Name;
        }
    }
}
