using System.Collections.Generic;

namespace Core
{
    /// <summary>
    /// Таблица строк Core (строки, вынесенные обфускатором): идентификатор - строка.
    /// </summary>
    internal static class StringTable
    {
        /// <summary>
        /// Each id must be unique, because a duplicate key in this initializer throws when the
        /// class is first used. Different ids may map to the same text, as "class" does here.
        /// </summary>
        private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
        {
            // Форматы подписей узлов дерева
            { 774969305, "{0} - {1}" },
            { 774974336, "{0} - {1}" },
            { 774974358, "{0} - {1} {2}" },
            { 774974455, "{0}[{1}]  {2}" },
            // Ключи типов, которые система создаёт своими узлами
            { 774974370, "Группа системных пользователей" },
            { 774974591, "Глобальная группа разделов" },
            // ObjectSaver: пространства имён, которые XmlSerializer пишет в корень, и признак информации
            { 774967789, " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"" },
            { 774970574, "info_key" },
            // ObjectSaver2: имена элементов и атрибутов
            { 774967793, "class" },
            { 774967690, "assembly" },
            { 774964253, "type" },
            { 774965664, "fields" },
            { 774967847, "field" },
            { 774965687, "name" },
            { 774967726, "valueType" },
            { 774965832, "value" },
            { 774967867, "kind" },
            { 774968036, "count" },
            { 774963440, "item" },
            { 774963369, "key" },
            { 774968059, "index" },
            { 774967951, "element" },
            // ObjectSaver2: виды значений поля
            { 774967736, "array" },
            { 774967884, "list" },
            { 774967873, "object" },
            { 774968001, "class" },
            { 774968021, "dictionary" },
            // ObjectSaver2: распознавание типов
            { 774967893, "System.Collections.Generic.List`1" },
            { 774967923, "System.Collections.Generic.Dictionary`2" },
            { 774967936, "mscorlib.dll" },
        };

        /// <summary>
        /// An unknown id throws KeyNotFoundException and there is no fallback text, so every id
        /// passed in must be present in the table above.
        /// </summary>
        public static string Get(int id)
        {
            return strings[id];
        }
    }
}
