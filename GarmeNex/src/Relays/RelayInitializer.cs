/*
 * After the base setup, writes the partition number given at construction onto a relay Info.
 */
using Core;
using Localization;

namespace GarmeNex.Relays
{
    internal class RelayInitializer:InfoDataInitializer
    {
        public RelayInitializer(int lonPartitionNumber)
        {
            LonPartitionNumber = lonPartitionNumber;
        }

        public int LonPartitionNumber { get; set; }

        public override void DataSetter(BaseCustomInfo info)
        {
            base.DataSetter(info);
            var myInfo = info as Info;
            // Any other info type is rejected with WrongInitialization rather than left without a
            // partition number.
            if (myInfo == null)
                throw new WrongInitialization(LocString.KeyToString("@+RelayInitializerID636"), null);
            myInfo.PartitionNumber = LonPartitionNumber;
        }
    }
}
