namespace Localization
{
    /// <summary>
    /// Файл локализации по умолчанию не найден
    /// </summary>
    public class DefaultLocalizationAbsent : LocalizationException
    {
        /// <summary>
        /// ReinitLocalization throws this when the default locale has no file; callers receive it
        /// wrapped.
        /// </summary>
        public DefaultLocalizationAbsent()
            : base("Локализация по умолчанию не найдена")
        {
        }
    }
}
