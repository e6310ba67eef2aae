namespace Core.DeviceTypes
{
    /// <summary>
    /// Ключи типов устройств сегмента в таблице типов устройств.
    /// </summary>
    public static class SegmentDevice
    {
        /// <summary>
        /// The key text equals the constant's name; keep both in step when renaming.
        /// </summary>
        public const string LON_SEGMENT_1AC_GATE = "LON_SEGMENT_1AC_GATE";
    }
}
