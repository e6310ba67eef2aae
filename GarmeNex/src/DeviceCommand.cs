namespace GarmeNex
{
    /// <summary>Типы приборов (младшие 5 бит байта типа прибора)</summary>
    public enum DeviceCommand
    {
        /// <summary>
        /// 22 fits in the lower five bits, whose maximum is 31.
        /// </summary>
        DC_BSHES_8_LS = 22
    }
}
