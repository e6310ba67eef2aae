namespace Core
{
    /// <summary>
    /// Фабрика адаптеров, подключённых к этому компьютеру (последовательный порт).
    /// </summary>
    public static class LocalAdapterFactory
    {
        /// <summary>
        /// Being const, the value is compiled into every caller that reads Name.
        /// </summary>
        public const string Name = BaseAdapterFactory.Local;
    }
}
