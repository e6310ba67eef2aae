namespace Engine
{
    /// <summary>
    /// Общие константы Engine
    /// </summary>
    public static class BaseConstants
    {
        /// <summary>
        /// Тип адаптера прямого подключения сегмента к компьютеру: такой адаптер
        /// закрывается после выполнения команды, если чтение событий не запущено
        /// </summary>
        public const string UiDirect = "bss";
    }
}
