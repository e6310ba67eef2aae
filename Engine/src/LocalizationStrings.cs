namespace Engine
{
    /// <summary>
    /// Ключи строк локализации Engine, на которые код ссылается по имени.
    /// Ключ - сам текст сообщения: при отсутствии перевода выводится он.
    /// </summary>
    public static class LocalizationStrings
    {
        /// <summary>
        /// Each constant is both the lookup key and the fallback text. Editing the text changes the
        /// key, so existing translations stop matching.
        /// </summary>
        public static class LocStrings
        {
            public const string ERR_WRONG_HANDLE = "Узел адаптера не является сетевым устройством";
            /// <summary>{0} - имя адаптера</summary>
            public const string ERR_NOT_SUPPORTED_FIRMWARE = "Версия прошивки адаптера {0} не поддерживается";
            /// <summary>{0} - имя адаптера</summary>
            public const string ERR_NOT_POSIBLE_GET_SUBNET = "Не удалось получить сетевой адрес адаптера {0}";
            /// <summary>
            /// No placeholder, unlike the neighbouring messages, so it must not be passed to
            /// string.Format with arguments.
            /// </summary>
            public const string ERR_ADDRES_DOUBLE = "Адрес адаптера не совпадает с адресом, записанным в конфигурации";
            /// <summary>{0} - имя узла, которому уже принадлежит адрес</summary>
            public const string ERR_DOUBLE_ADDRES_EX = "Адаптер с этим адресом уже используется узлом {0}";
            /// <summary>{0} - имя адаптера</summary>
            public const string UNKNOWN_ADAPTER = "Неизвестная ошибка связи с адаптером {0}";
            public const string ERR_ADAPTER_CONNECT = "Ошибка связи с адаптером";
        }
    }
}
