namespace Telvanor.GUI.Management
{
    /// <summary>
    /// Имена параметров настроек программы управления.
    /// </summary>
    internal static class ConfigConsts
    {
        /// <summary>Счётчик трафика показывает полную строку (текущий, средний трафик и ошибки), а не только процент.</summary>
        public const string ArchiveShowHoursKey = "ArchiveShowHours";
    }
}
