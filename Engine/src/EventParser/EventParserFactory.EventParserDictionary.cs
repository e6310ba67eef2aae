namespace Engine.EventParser
{
    using System.Collections.Generic;

    using Core.Events;

    public partial class EventParserFactory
    {
        /// <summary>
        /// Анализаторы событий одного типа системы по коду события
        /// </summary>
        private sealed partial class EventParserDictionary
        {
            /// <summary>
            /// Возвращает словарь анализаторов по коду события
            /// </summary>
            public Dictionary<int, IEventParser> Get()
            {
                // Created on first call, so an unused instance holds no dictionary. Later calls
                // return the same instance.
                return this._parsers ?? (this._parsers = new Dictionary<int, IEventParser>());
            }
        }
    }
}
