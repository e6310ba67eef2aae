namespace Core.Events
{
    /// <summary>
    /// Monitoring is 0, so a default-initialised mode reads as Monitoring.
    /// </summary>
    public enum EventMode
    {
        /// <summary>
        /// Мониторинг
        /// </summary>
        Monitoring,
        /// <summary>
        /// Работа с журналом
        /// </summary>
        Journal,
        /// <summary>
        /// Проверка индекса события
        /// </summary>
        CheckIndex,
    }
}
