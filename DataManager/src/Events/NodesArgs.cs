using System;
using System.Collections.Generic;

namespace DataManager.Events
{
    /// <summary>
    /// Узлы, которые нужно перерисовать.
    /// </summary>
    public class NodesArgs : EventArgs
    {
        public NodesArgs(IEnumerable<Guid> guids)
        {
            // Snapshot of the ids taken at construction, so later changes to the source are not
            // seen.
            Guids = new List<Guid>(guids);
        }

        public IList<Guid> Guids { get; private set; }
    }
}
