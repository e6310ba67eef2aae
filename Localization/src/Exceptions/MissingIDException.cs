namespace Localization
{
    /// <summary>
    /// Для ключа нет числового идентификатора
    /// </summary>
    public class MissingIDException : LocalizationException
    {
        /// <summary>
        /// Thrown by GetElementID for keys absent from the default locale.
        /// </summary>
        public MissingIDException(string key)
            : base("Идентификатор строки локализации не найден: " + key)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }
}
