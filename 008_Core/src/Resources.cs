using Localization;

namespace Core
{
    /// <summary>
    /// Строки ресурсов Core.
    /// </summary>
    public static class Resources
    {
        /// <summary>Префикс ключа локализации в текстах описаний ("@+Ключ").</summary>
        public const string DirectErrorPrefix = "@";

        public static string NoSelectedPartition
        {
            get { return LocString.KeyToString("NoSelectedPartition"); }
        }

        public static string SwitchNoPartition
        {
            get { return LocString.KeyToString("SwitchNoPartition"); }
        }
    }
}
