using Localization;

namespace GarmeNex
{
    /// <summary>
    /// Строки, на которые команды плагина ссылаются по имени (бывшая таблица строк обфускатора).
    /// Значение - ключ локализации "@+..." с русским текстом по умолчанию; LocKey() дает текст.
    /// </summary>
    internal static class LocStrings
    {
        /// <summary>
        /// Holds the default Russian text, which also serves as the localization key. Changing the
        /// text changes the key, so existing translations stop matching.
        /// </summary>
        internal sealed class Id
        {
            private readonly string text;

            public Id(string text)
            {
                this.text = text;
            }

            public string LocKey()
            {
                // без ключа в файле локализации - русский текст по умолчанию
                string key = "@+" + text;
                // The key is the text with an "@+" prefix. For example, "Внимание" is looked up as
                // "@+Внимание".
                string value = LocString.KeyToString(key);
                // A lookup that returns the key unchanged counts as a missing translation, so the
                // plain default text is shown instead of the prefixed key.
                return value == key ? text : value;
            }
        }

        /// <summary>
        /// Commands refer to these by field name. Texts with {0}, {1}, {2} are format strings and
        /// need that many arguments when formatted.
        /// </summary>
        internal static class Localization
        {
            public static readonly Id ProgrammID629 = new Id("Нет связи с адаптером сегмента");
            public static readonly Id FoundDeviceDialogID237 = new Id("Прибор не найден");
            public static readonly Id GetProgrammVersionID806 = new Id("Версия программы");
            public static readonly Id GetProgrammVersionID891 = new Id("Версия программы прибора");
            public static readonly Id GetProgrammVersionID1173 = new Id("Прибор: {0}, версия программы: {1}");
            public static readonly Id GetProgrammVersionID647 = new Id("Неизвестный прибор (тип {0}, подтип {1}), версия программы: {2}");
            public static readonly Id ConfigLoaderID206 = new Id("Запись конфигурации");
            public static readonly Id ConfigLoaderID179 = new Id("Проверка прибора {0}");
            public static readonly Id ConfigLoaderID231 = new Id("Прибору {0} нужна версия программы контроллера сегмента не ниже {1}");
            public static readonly Id ConfigLoaderID222 = new Id("Установка адреса прибора {0}");
            public static readonly Id ConfigLoaderID203 = new Id("Подготовка конфигурации");
            public static readonly Id ConfigCleanerID115 = new Id("Не удалось подготовить конфигурацию прибора {0}");
            public static readonly Id ConfigLoaderID56 = new Id("Запись данных в прибор");
            public static readonly Id SetProgModeError = new Id("Прибор {0} не перешел в режим программирования");
            public static readonly Id ConfigLoaderID120 = new Id("Ошибка записи конфигурации в прибор {0}");
            public static readonly Id ConfigLoaderID119 = new Id("Запись конфигурации прервана");
            public static readonly Id ConfigLoaderID190 = new Id("Конфигурация прибора {0} записана");
            public static readonly Id ConfigLoaderID150 = new Id("Ошибка записи конфигурации");
            public static readonly Id BaseConfigThreadID23 = new Id("Прибор {0}: тип прибора не совпадает ({1})");
            public static readonly Id CustomManageCommandID73 = new Id("Прибор не выполнил команду");
            public static readonly Id ManagmentThreadID154 = new Id("Управление");
            public static readonly Id User_InfoID329 = new Id("Внимание");
            public static readonly Id LoadProgrammID947 = new Id("Программа загружена. Записать в прибор конфигурацию?");
            public static readonly Id LoadProgrammID945 = new Id("Запись конфигурации");
        }
    }
}
