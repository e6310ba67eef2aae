namespace GarmeNex
{
    /// <summary>Типы адресов объектов плагина (addresType)</summary>
    public static class KnownAddresTypes
    {
        /// <summary>
        /// Plugin objects are matched by comparing addresType against this string, so changing it
        /// changes what matches.
        /// </summary>
        public const string System = "system";
    }
}
