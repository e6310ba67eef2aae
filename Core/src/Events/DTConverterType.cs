namespace Core.Events
{
    /// <summary>
    /// Numbering starts at 1, so a default value of 0 names no member.
    /// </summary>
    public enum DTConverterType
    {
        /// <summary>
        /// Из данных 20 или 22 команды получить дату/время
        /// </summary>
        FromRROP = 1,
        /// <summary>
        /// Из отправленного события получить дату/время и обрезать
        /// </summary>
        FromEvent = 2
    }
}
