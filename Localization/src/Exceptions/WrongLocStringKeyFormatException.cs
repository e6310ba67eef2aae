namespace Localization
{
    /// <summary>
    /// Ключ строки локализации не начинается с "id"
    /// </summary>
    public class WrongLocStringKeyFormatException : LocalizationException
    {
        /// <summary>
        /// Thrown for empty keys and for keys starting with neither a letter, a digit nor "@+". A
        /// null key arrives as "null".
        /// </summary>
        public WrongLocStringKeyFormatException(string key)
            : base("Неверный формат ключа строки локализации: " + key)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }
}
