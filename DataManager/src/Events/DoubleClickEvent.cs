using System;

namespace DataManager.Events
{
    /// <summary>
    /// Двойной щелчок по узлу.
    /// </summary>
    public class DoubleClickEvent : EventArgs
    {
        /// <summary>
        /// Only the node id is carried; each handler decides what a double click means.
        /// </summary>
        public DoubleClickEvent(Guid nodeGuid)
        {
            NodeGuid = nodeGuid;
        }

        public Guid NodeGuid { get; private set; }
    }
}
