namespace Core
{
    /// <summary>
    /// Values are set explicitly, so existing numbers keep their meaning when members are added.
    /// </summary>
    public enum CopyReason
    {
        /// <summary>
        /// Обычная синхронизация
        /// </summary>
        Synchronisation = 0,
        /// <summary>
        /// Синхронизация из-за того что заменили адаптер Wi-LAN Ex
        /// </summary>
        SynchronisationFromWilelEx = 1
    }
}
