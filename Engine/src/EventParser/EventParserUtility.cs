namespace Engine.EventParser
{
    /// <summary>
    /// Константы разбора событий
    /// </summary>
    public static class EventParserUtility
    {
        /// <summary>
        /// Формат имени объекта (раздела, пользователя), добавляемого к описанию события
        /// </summary>
        public const string NAME_FORMAT = " ({0})";
    }
}
