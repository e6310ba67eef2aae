namespace Telvanor.GUI.Management.Controls.EventPanel
{
    public partial class MainEventPanel
    {
        // Ключи локализации (без перевода ключ и есть текст) и имена параметров настроек панели.
        private const string propOpenInTree = "Открыть в дереве";
        private const string propViewParameters = "Параметры";
        private const string propReadAllEvents = "Прочитать журнал";
        private const string propReadAllEventsStop = "Остановить чтение журнала";
        /// <summary>
        /// {0} is the percentage with up to two decimals, {1} the events read so far and {2} the
        /// total announced when the journal read started.
        /// </summary>
        private const string propReading = "Чтение журнала: {0}% ({1} из {2})";
        private const string propWaitEvents = "Ожидание событий";
        private const string propKsuIsNotConnected = "КСУ не подключен";
        private const string propError = "Ошибка";
        // Те же параметры, что пишут переключатели звука и цвета (EventPanel: USE_SOUND / USE_COLOR).
        private const string propColouredEvents = "USE_COLOR";
        private const string propPlaySoundWhenEvent = "USE_SOUND";
    }
}
