namespace Engine.EventParser
{
    using System;

    using Core.Events;

    public partial class EventParserFactory
    {
        /// <summary>
        /// Анализаторы событий одного типа системы по типу информации устройства и коду события
        /// </summary>
        private sealed partial class EventParserInfoCollection
        {
            /// <summary>
            /// Регистрирует анализатор события с кодом eventCode для устройств с информацией типа infoType
            /// </summary>
            public void Add(int eventCode, Type infoType, IEventParser parser)
            {
                // infoType is the dictionary key and the start of the base-type walk in Get, so
                // null is rejected.
                if (infoType == null)
                {
                    throw new ArgumentNullException("infoType");
                }

                EventParserDictionary dictionary;
                if (!this._infoDictionaries.TryGetValue(infoType, out dictionary))
                {
                    dictionary = new EventParserDictionary();
                    this._infoDictionaries.Add(infoType, dictionary);
                }

                // A second parser for the same code and info type is logged and dropped, so the
                // first registration wins. The same code may still be registered for a base and a
                // derived type.
                if (dictionary.Get().ContainsKey(eventCode))
                {
                    this._logger.Error(
                        "Trying to register multiple parsers for event code {0} and info type {1} in eventParserInfoDictionaries dictionary of {2}",
                        false,
                        eventCode.ToString(),
                        infoType.FullName,
                        parser.GetType().FullName);
                    return;
                }

                dictionary.Get().Add(eventCode, parser);
            }

            /// <summary>
            /// Возвращает анализатор события с кодом eventCode для информации типа infoType
            /// (или ближайшего из её базовых типов), null - если такого нет
            /// </summary>
            public IEventParser Get(int eventCode, Type infoType)
            {
                // Walks from infoType up through its base types. A parser on a base class covers
                // derived info types unless a more derived one is registered. A null infoType
                // skips the loop and returns null.
                for (var type = infoType; type != null; type = type.BaseType)
                {
                    EventParserDictionary dictionary;
                    IEventParser parser;
                    if (this._infoDictionaries.TryGetValue(type, out dictionary)
                        && dictionary.Get().TryGetValue(eventCode, out parser))
                    {
                        return parser;
                    }
                }

                return null;
            }
        }
    }
}
