namespace Core
{
    /// <summary>
    /// Фабрика адаптеров, доступных по сети (TCP).
    /// </summary>
    public static class TcpAdapterFactory
    {
        /// <summary>
        /// A const is compiled into its callers, so changing it means rebuilding them.
        /// </summary>
        public const string Name = "tcp";
    }
}
