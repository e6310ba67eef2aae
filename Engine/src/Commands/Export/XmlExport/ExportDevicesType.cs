namespace Engine.Commands.Export.XmlExport
{
    /// <summary>
    /// Вид экспорта списка устройств в XML (записывается в корень файла).
    /// </summary>
    public enum ExportDevicesType
    {
        /// <summary>
        /// Устройства дерева конфигурации с их типами, адресами, именами и заводскими номерами.
        /// </summary>
        Normal
    }
}
