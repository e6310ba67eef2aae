namespace Core
{
    /// <summary>Известные типы адаптеров (adapterType объектов дерева)</summary>
    public static class KnownAdapters
    {
        /// <summary>
        /// Compared as an exact lowercase string against adapterType.
        /// </summary>
        public const string Lon = "lon";
    }
}
