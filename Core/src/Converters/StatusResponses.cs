namespace Core.Converters
{
    /// <summary>
    /// Коды ответов о состоянии прибора
    /// </summary>
    public static class StatusResponses
    {
        /// <summary>
        /// Доступность журнала событий ("чёрного ящика")
        /// </summary>
        public enum BlackBoxAvailability : byte
        {
            /// <summary>
            /// 1 means the event journal content is encrypted.
            /// </summary>
            Ok = 0,
            Is_data_encrypted = 1
        }
    }
}
