using System;

namespace Telvanor.GUI.Common.TreeEnvironment.DragDrop
{
    /// <summary>
    /// Раздел уже входит в группу разделов другой зоны тушения
    /// </summary>
    public class PartitionInExtinguisherGroupException : Exception
    {
        /// <summary>
        /// The message carries the partition number, so the user can see which partition blocked
        /// the drop.
        /// </summary>
        public PartitionInExtinguisherGroupException(int partitionNumber)
            : base(string.Format("Раздел {0} уже входит в группу разделов другой зоны тушения", partitionNumber))
        {
        }
    }
}
