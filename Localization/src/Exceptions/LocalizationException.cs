using System;

namespace Localization
{
    /// <summary>
    /// Ошибка локализации
    /// </summary>
    public class LocalizationException : Exception
    {
        public LocalizationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// ReinitLocalization and SetCurrentLocale wrap every failure in this type, keeping the
        /// cause as the inner exception.
        /// </summary>
        public LocalizationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
