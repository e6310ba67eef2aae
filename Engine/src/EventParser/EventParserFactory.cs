/*
 * Registers event parsers by system type and event code and looks them up again, as one lazily
 * created shared instance. The constructor loads the stored map of parser class names to numeric
 * ids from the data controller and sets the id counter to the highest stored id. Each Register
 * overload puts the parser either into the plain code-keyed dictionary of its system type or into
 * the collection keyed by code and info type, then records its class name and gives unseen names a
 * new persisted id. Lookups try the info-type match first and fall back to the plain code match.
 */
namespace Engine.EventParser
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Core;
    using Core.Events;
    using Core.Logger;
    using Core.tree.TreeBuilders;

    public partial class EventParserFactory : IEventParserFactory, IDisposable
    {
        private static EventParserFactory _implementation;

        private EventParserFactory()
        {
            // Field initializers have already run here, so _dataController is set before the
            // stored parser ids are read.
            this.FillDictionary();
        }

        public static EventParserFactory Instance
        {
            get
            {
                // Created on first access; after Dispose sets _implementation to null, the next
                // access builds and reloads a fresh factory.
                return _implementation ?? (_implementation = new EventParserFactory());
            }
        }

        public IEventParser GetEventParser(
            int eventCode,
            BuilderTypeEnum systemType,
            Type infoType)
        {
            // The info-type lookup runs only with a non-null infoType and a collection for this
            // system type; when it finds nothing, the plain code dictionary is tried next.
            if (infoType != null && this._eventParserInfoDictionaries.ContainsKey(systemType))
            {
                var parserByInfo = this._eventParserInfoDictionaries[systemType].Get(eventCode, infoType);
                if (parserByInfo != null)
                {
                    return parserByInfo;
                }
            }

            if (this._eventParserDictionaries.ContainsKey(systemType)
                && this._eventParserDictionaries[systemType].Get().ContainsKey(eventCode))
            {
                return this._eventParserDictionaries[systemType].Get()[eventCode];
            }

            return null;
        }

        public void Register(int eventCode, BuilderTypeEnum systemType, IEventParser parser)
        {
            // A single code is the range from eventCode to eventCode.
            this.Register(eventCode, eventCode, systemType, parser);
        }

        /// <summary>
        /// Добавить соответствие типа анализатора и кода анализатора в ParserDictionary
        /// </summary>
        private void AddParserToParserDictionary(IEventParser parser)
        {
            // Keyed by the short type name, so the first parser instance registered for a class
            // name is kept and later instances of that class are ignored.
            if (!this.ClassParserDictionary.ContainsKey(parser.GetType().Name))
            {
                this.ClassParserDictionary.Add(parser.GetType().Name, parser);
            }

            // Ids are assigned once per class name, including names loaded from storage, so
            // re-registering a known class neither changes its id nor writes it again.
            if (this.ParserDictionary.ContainsKey(parser.GetType().Name))
            {
                return;
            }

            // Pre-increment takes the next id after the highest one: with stored ids up to 5 the
            // new class gets 6, and with none stored it gets 1.
            this.ParserDictionary.Add(parser.GetType().Name, ++this._eventParserCode);

            this._dataController.AddParser(parser.GetType().Name, this._eventParserCode);
        }

        public void Register(
            int minEventCode,
            int maxEventCode,
            BuilderTypeEnum systemType,
            IEventParser parser)
        {
            if (!this._eventParserDictionaries.ContainsKey(systemType))
            {
                this._eventParserDictionaries.Add(systemType, new EventParserDictionary());
            }

            // The range is inclusive: min 10 and max 12 register codes 10, 11 and 12; with min
            // above max no code is registered, but the class name is still recorded below.
            for (int i = minEventCode; i < maxEventCode + 1; i++)
            {
                if (!this._eventParserDictionaries[systemType].Get().ContainsKey(i))
                {
                    this._eventParserDictionaries[systemType].Get().Add(i, parser);
                }
                else
                {
                    // On a duplicate code the first registered parser stays, and the conflict is
                    // only logged, not thrown.
                    this._logger.Error(
                        "Trying to register multiple parsers for event code {0} in eventParserDictionaries dictionary of {1}", 
                        false,
                        i.ToString(), 
                        parser.GetType().FullName);
                }
            }

            this.AddParserToParserDictionary(parser);
        }

        public void Register(
            int minEventCode,
            int maxEventCode,
            BuilderTypeEnum systemType,
            IEventParser parser,
            Type infoType)
        {
            if (!this._eventParserInfoDictionaries.ContainsKey(systemType))
            {
                this._eventParserInfoDictionaries.Add(
                    systemType, new EventParserInfoCollection());
            }

            for (int eventCode = minEventCode; eventCode < maxEventCode + 1; eventCode++)
            {
                this._eventParserInfoDictionaries[systemType].Add(eventCode, infoType, parser);
            }

            this.AddParserToParserDictionary(parser);
        }

        public void Register(
            int eventCode, BuilderTypeEnum systemType, IEventParser parser, Type infoType)
        {
            this.Register(eventCode, eventCode, systemType, parser, infoType);
        }

        /// <summary>
        /// Считать данные из parsersTable в parserDictionary
        /// </summary>
        private void FillDictionary()
        {
            // Cleared first so a refill replaces the map instead of adding duplicate keys.
            this.ParserDictionary.Clear();
            var parsers = this._dataController.GetParsers();
            foreach (var parser in parsers)
            {
                this.ParserDictionary.Add(parser.Key, parser.Value);
            }

            // The counter starts at the highest stored id, or at 0 when none are stored, so new
            // ids never collide with persisted ones.
            this._eventParserCode = this.ParserDictionary.Values.Any()
                                       ? this.ParserDictionary.Values.Max()
                                       : 0;
        }

        public int GetEventParserID(string parserClassName)
        {
            if (this.ParserDictionary.ContainsKey(parserClassName))
            {
                return this.ParserDictionary[parserClassName];
            }

            // Unknown class names give -1.
            return -1;
        }

        public IEventParser GetEventParser(string parserClassName)
        {
            if (this.ClassParserDictionary.ContainsKey(parserClassName))
            {
                return this.ClassParserDictionary[parserClassName];
            }

            // Only classes registered on this instance are found; names loaded from storage alone
            // return null.
            return null;
        }

        #region IDisposable Members

        /// <summary>
        /// Освобождает использованные ресурсы
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _disposed;

        /// <summary>
        /// Критическое освобождение ресурсов
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Guards against running the cleanup twice.
            if (!this._disposed)
            {
                this._disposed = true;

                if (disposing)
                {
                    // Only the plain code dictionaries are cleared here; resetting the static
                    // field makes Instance build a new factory on the next access.
                    this._eventParserDictionaries.Clear();
                    _implementation = null;
                }
            }
        }

        #endregion

        private readonly Logger _logger = ApplicationManager.Instance.GetLogger();
        private readonly DataController _dataController = ApplicationManager.Instance.GetDataController();
        private readonly Dictionary<BuilderTypeEnum, EventParserDictionary>
            _eventParserDictionaries = new Dictionary<BuilderTypeEnum, EventParserDictionary>();
        private readonly Dictionary<BuilderTypeEnum, EventParserInfoCollection>
            _eventParserInfoDictionaries = new Dictionary<BuilderTypeEnum, EventParserInfoCollection>();
        /// <summary>
        /// Parser class short name to numeric id, filled both from storage and by registration.
        /// </summary>
        private readonly Dictionary<string, int> ParserDictionary = new Dictionary<string, int>();
        /// <summary>
        /// Parser class short name to the first registered parser instance of that class.
        /// </summary>
        private readonly Dictionary<string, IEventParser> ClassParserDictionary = new Dictionary<string, IEventParser>();
        /// <summary>
        /// Last id handed out; the -1 is replaced by FillDictionary in the constructor.
        /// </summary>
        private int _eventParserCode = -1;

        private sealed partial class EventParserInfoCollection
        {
            private readonly Logger _logger = ApplicationManager.Instance.GetLogger();
            /// <summary>
            /// One code-to-parser dictionary for each info type.
            /// </summary>
            private readonly Dictionary<Type, EventParserDictionary> _infoDictionaries =
                new Dictionary<Type, EventParserDictionary>();
        }

        private sealed partial class EventParserDictionary
        {
            /// <summary>
            /// Code-to-parser map returned by Get() and changed in place by the factory.
            /// </summary>
            private Dictionary<int, IEventParser> _parsers;
        }
    }
}
