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

        /// <summary>
        /// Each property reads its key again on every access, so the text follows the current
        /// localization. The property name and the key string are kept identical.
        /// </summary>
        public static string Everyone
        {
            get { return LocString.KeyToString("Everyone"); }
        }

        public static string FailedToPrepareConfiguration
        {
            get { return LocString.KeyToString("FailedToPrepareConfiguration"); }
        }

        public static string FailedToWriteConfigurationToFile
        {
            get { return LocString.KeyToString("FailedToWriteConfigurationToFile"); }
        }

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
