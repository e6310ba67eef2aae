using System;

namespace DataManager.Events
{
    /// <summary>
    /// Изменились данные узла.
    /// </summary>
    public class DataNodeChangeEvent : EventArgs
    {
        /// <summary>
        /// Carries only the changed node's id, with no parent or node type.
        /// </summary>
        public DataNodeChangeEvent(Guid guid)
        {
            Guid = guid;
        }

        public Guid Guid { get; private set; }
    }
}
