using System;

namespace DataManager.Events
{
    /// <summary>
    /// Состояние модели данных изменилось.
    /// </summary>
    public class ModelStatus : EventArgs
    {
        /// <summary>
        /// Status may hold an alias such as Updated, which equals Browse, so handlers cannot tell
        /// aliases apart.
        /// </summary>
        public ModelStatus(DataModelStatus status)
        {
            Status = status;
        }

        public DataModelStatus Status { get; private set; }
    }
}
