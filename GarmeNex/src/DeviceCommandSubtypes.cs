namespace GarmeNex
{
    /// <summary>Подтипы приборов (старшие 3 бита байта типа прибора)</summary>
    public enum DeviceCommandSubtypes
    {
        /// <summary>
        /// Placed in the upper three bits, 4 becomes 4 &lt;&lt; 5 = 128 in the type byte.
        /// </summary>
        DCST_BSHES_MSHS_4 = 4
    }
}
