/*
 * Value pair of partition and detector numbers used as an entry in Relay's allow and deny lists;
 * equality compares both numbers, so the Contains checks in Relay.Copy skip duplicates.
 */
using System;

namespace Core
{
    [Serializable]
    public class IndicatedItem
    {
        public IndicatedItem()
        {
        }

        public IndicatedItem(int partitionNumber, int detectorNumber)
        {
            this.PartitionNumber = partitionNumber;
            this.DetectorNumber = detectorNumber;
        }
        public int PartitionNumber { get; set; }
        public int DetectorNumber { get; set; }

        public override bool Equals(object obj)
        {
            var item = obj as IndicatedItem;
            if (item == null)
                return false;
            return this.PartitionNumber == item.PartitionNumber && this.DetectorNumber == item.DetectorNumber;
        }
        public override int GetHashCode()
        {
            // XOR mixes both numbers with the type hash, so the pairs (1,2) and (2,1) hash alike
            // but stay unequal.
            return GetType().GetHashCode() ^ this.PartitionNumber ^ this.DetectorNumber;
        }
        public override string ToString()
        {
            return String.Format("Раздел {0} Устройство {1}", this.PartitionNumber, this.DetectorNumber);
        }
    }
}
