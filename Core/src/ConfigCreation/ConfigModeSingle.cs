namespace Core.ConfigCreation
{
    /// <summary>
    /// Текущий режим работы с конфигурацией.
    /// </summary>
    public static class ConfigModeSingle
    {
        private static readonly object sync = new object();
        private static int holders;

        /// <summary>
        /// Loading while at least one holder is open, NormalWork otherwise.
        /// </summary>
        public static Mode GetMode()
        {
            lock (sync)
                return holders > 0 ? Mode.Loading : Mode.NormalWork;
        }

        /// <summary>
        /// Перевести конфигурацию в режим загрузки до освобождения держателя.
        /// </summary>
        public static ModeHolder GetHolder()
        {
            // Holders nest. Loading lasts until the count returns to zero.
            lock (sync)
                holders++;
            return new ModeHolder();
        }

        internal static void Release()
        {
            // The count never goes below zero, even on an extra Release.
            lock (sync)
                if (holders > 0) holders--;
        }
    }
}
