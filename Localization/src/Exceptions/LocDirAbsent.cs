namespace Localization
{
    /// <summary>
    /// Папка локализаций (Content/Locale) не найдена
    /// </summary>
    public class LocDirAbsent : LocalizationException
    {
        /// <summary>
        /// Thrown by LocalizationFileLoader.GetLocaleList. ReinitLocalization wraps it in
        /// LocalizationException.
        /// </summary>
        public LocDirAbsent()
            : base("Папка локализаций не найдена")
        {
        }
    }
}
