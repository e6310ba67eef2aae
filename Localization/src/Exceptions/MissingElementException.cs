namespace Localization
{
    /// <summary>
    /// В текущей локализации нет строки с таким ключом
    /// </summary>
    public class MissingElementException : LocalizationException
    {
        /// <summary>
        /// LocString.KeyToString catches this and returns the key instead.
        /// </summary>
        public MissingElementException(string key)
            : base("Строка локализации не найдена: " + key)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }
}
