using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;


namespace Core
{
    /// <summary>
    /// Перечисление видов разделов
    /// </summary>
    [Serializable]
    public enum PartitionTypes
    {
        /// <summary>
        /// Состоит из разделов
        /// </summary>
        [LocalizedDescriptionAttribute("PartitionTyphes_PartitionContainer", typeof(Strings))]
        PartitionContainer,
        /// <summary>
        /// Состоит из устройств
        /// </summary>
        [LocalizedDescriptionAttribute("PartitionTyphes_DeviceContainer", typeof(Strings))]
        DeviceContainer,
        /// <summary>
        /// Резервный (пустой раздел)
        /// </summary>
        [LocalizedDescriptionAttribute("PartitionTyphes_EmptyPartition", typeof(Strings))]
        EmptyPartition,
        /// <summary>
        /// Административный раздел
        /// </summary>
        [LocalizedDescriptionAttribute("PartitionTyphes_AdminPartition", typeof(Strings))]
        AdminPartition,
        /// <summary>
        /// Раздел опроса
        /// </summary>
        [LocalizedDescriptionAttribute("PartitionTyphes_Polling", typeof(Strings))]
        Polling
    }
}
