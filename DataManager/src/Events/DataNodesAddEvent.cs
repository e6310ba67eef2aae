using System;
using System.Collections.Generic;
using Core.Common;

namespace DataManager.Events
{
    /// <summary>
    /// В модель добавлены узлы (узел и его родитель).
    /// </summary>
    public class DataNodesAddEvent : EventArgs
    {
        public DataNodesAddEvent(IEnumerable<PairGuids> guids)
        {
            // Copies the sequence once, so a lazy query is enumerated here and not again by each
            // handler.
            Guids = new List<PairGuids>(guids);
        }

        public IList<PairGuids> Guids { get; private set; }
    }
}
