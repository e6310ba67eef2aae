namespace Core.Events
{
    public partial class SchemaInternalEvent
    {
        /// <summary>
        /// Создаёт внутреннее событие схемы
        /// </summary>
        /// <param name="eventType">Тип события схемы</param>
        public SchemaInternalEvent(SchemaInternalEventType eventType)
        {
            // Value stays 0 until it is set; no segment or time is attached.
            this.EventType = eventType;
        }
    }
}
