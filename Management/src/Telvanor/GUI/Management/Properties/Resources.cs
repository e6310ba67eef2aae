namespace Telvanor.GUI.Management.Properties
{
    /// <summary>
    /// Строки программы управления, которые ToolStripTrafficCounter берёт из ресурсов.
    /// </summary>
    internal static class Resources
    {
        /// <summary>Сообщение журнала: событие трафика не обработано; {0} — имя класса.</summary>
        public static string StatusPanel_ProcessEventException
        {
            // {0} receives the class name. The placeholder has to stay in the text.
            get { return "{0}: ошибка при обработке события трафика"; }
        }

        /// <summary>Имя параметра, без которого счётчик трафика не подписывается на события.</summary>
        public static string StatusPanel_RegisterEventsException
        {
            // This is a parameter name, not a message, so it must not be translated.
            get { return "hWEventManager"; }
        }
    }
}
