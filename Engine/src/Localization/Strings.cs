namespace Localization
{
    /// <summary>
    /// Строковые ресурсы Engine (сообщения команд и счетчиков).
    /// Имя свойства - ключ ресурса; если ключ есть в текущей локализации, берется текст оттуда,
    /// иначе - текст по умолчанию.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// KeyToString is taken to return the key itself when there is no translation. A
        /// translation whose text equals its key is therefore also replaced by the default.
        /// </summary>
        private static string Get(string key, string text)
        {
            string localized = LocString.KeyToString(key);
            return localized == key ? text : localized;
        }

        #region AddNode
        public static string bg50 { get { return Get("bg50", "Добавление элемента"); } }
        #endregion

        #region ConfigureAddressCommand
        public static string bg108 { get { return Get("bg108", "Устройство не ответило на команду сброса: "); } }
        public static string bg109 { get { return Get("bg109", "Конфигурация адреса"); } }
        public static string bg119 { get { return Get("bg119", "Устройство не поменяло домен: "); } }
        public static string bg120 { get { return Get("bg120", "Устройство не поменяло адрес: "); } }
        #endregion

        #region Counter
        public static string bg128 { get { return Get("bg128", "Увеличение счетчика: тип элемента не задан"); } }
        /// <summary>
        /// Carries a {0} placeholder for the element type; callers must format it.
        /// </summary>
        public static string bg138 { get { return Get("bg138", "Увеличение счетчика: тип {0} не учитывается ни одним счетчиком"); } }
        public static string bg148 { get { return Get("bg148", "Уменьшение счетчика: тип элемента не задан"); } }
        public static string bg158 { get { return Get("bg158", "Уменьшение счетчика: тип {0} не учитывается ни одним счетчиком"); } }
        #endregion
    }
}
