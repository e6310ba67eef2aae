namespace Core.DeviceTypes
{
    /// <summary>
    /// Коды типов объектов (BaseCustomInfo.Type).
    /// </summary>
    public static class Types
    {
        /// <summary>
        /// Список (группа) выходов: объект конфигурации, а не устройство; такие объекты (корень, система,
        /// сегмент) регистрируются с типом 253.
        /// </summary>
        public const byte RELAY_LIST = 253;
    }
}
