using System;
using System.Collections.Generic;

namespace DataManager.Events
{
    /// <summary>
    /// Из модели удаляются (удалены) узлы.
    /// </summary>
    public class DataNodesDeleteEvent : EventArgs
    {
        public DataNodesDeleteEvent(IEnumerable<TypedGuid> guids)
        {
            // Copies the sequence once; a null argument throws ArgumentNullException from the List
            // constructor.
            Guids = new List<TypedGuid>(guids);
        }

        public IList<TypedGuid> Guids { get; private set; }
    }
}
