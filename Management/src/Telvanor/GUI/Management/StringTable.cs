namespace Telvanor.GUI.Management
{
    /// <summary>
    /// Строки формата отладочного журнала панели событий: {0} — сегмент, {1} — тип события,
    /// {2} — время, {3} — запись в hex, {4} — номер события.
    /// </summary>
    internal static class StringTable
    {
        /// <summary>
        /// All four formats take the same five arguments in the same order, so one argument list
        /// fits every stage the event passes.
        /// </summary>
        public const string propEventsReceivedFromKsu = "Событие получено от КСУ: сегмент {0}, тип {1}, время {2}, запись {3}, номер {4}";
        public const string propEventsImportedFromDb = "Событие разобрано: сегмент {0}, тип {1}, время {2}, запись {3}, номер {4}";
        public const string propEventsImportedToGrid = "Событие добавлено в таблицу: сегмент {0}, тип {1}, время {2}, запись {3}, номер {4}";
        public const string propEventsAddedToBuffer = "Событие обработано: сегмент {0}, тип {1}, время {2}, запись {3}, номер {4}";
    }
}
