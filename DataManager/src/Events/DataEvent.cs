using System;

namespace DataManager.Events
{
    /// <summary>
    /// Событие модели данных об одном узле.
    /// </summary>
    public class DataEvent : EventArgs
    {
        public DataEvent(Guid guid, Guid parentGuid)
        {
            Guid = guid;
            ParentGuid = parentGuid;
        }

        /// <summary>
        /// NodeType stays null when the two-argument constructor is used, so handlers that read it
        /// must allow for null.
        /// </summary>
        public DataEvent(Guid guid, Guid parentGuid, Type nodeType)
            : this(guid, parentGuid)
        {
            NodeType = nodeType;
        }

        /// <summary>Узел.</summary>
        public Guid Guid { get; private set; }

        /// <summary>Родительский узел.</summary>
        public Guid ParentGuid { get; private set; }

        /// <summary>Тип узла дерева.</summary>
        public Type NodeType { get; private set; }
    }
}
