using Core;
using Localization;

namespace GarmeNex.Partition
{
    /// <summary>
    /// Начальные данные локального раздела прибора: номер прибора, которому раздел принадлежит
    /// </summary>
    internal class Bshes8PartitionInfoDataInitializer : InfoDataInitializer
    {
        /// <summary>
        /// DeviceNumber links the local partition to the device that owns it.
        /// </summary>
        public Bshes8PartitionInfoDataInitializer(int deviceNumber)
        {
            DeviceNumber = deviceNumber;
        }

        public int DeviceNumber { get; set; }

        public override void DataSetter(BaseCustomInfo info)
        {
            // The base setter runs before the cast, so shared fields are set even when the check
            // below throws.
            base.DataSetter(info);
            var partition = info as Info;
            // Only a partition Info can be initialized this way; any other info throws
            // WrongInitialization.
            if (partition == null)
                throw new WrongInitialization(LocString.KeyToString("@+Bshes8PartitionInfoDataInitializerID638"), null);
            partition.DeviceNumber = DeviceNumber;
        }
    }
}
