namespace Telvanor.GUI.Management
{
    /// <summary>
    /// Ключи локализации заголовков окон управления (без перевода ключ и есть заголовок).
    /// </summary>
    internal static class Keys
    {
        /// <summary>
        /// Renaming the text changes the lookup key, so any translation keyed on it must change
        /// too.
        /// </summary>
        public const string PartitionWindowCaption = "Разделы";
        public const string ControllerGroupWindowCaption = "Группы разделов";
    }
}
