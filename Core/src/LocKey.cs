namespace Core
{
    /// <summary>
    /// Ключи строк локализации и параметров настроек.
    /// </summary>
    public static class LocKey
    {
        public const string MSGMaxBSLCountExceeded_Text = "MSGMaxBSLCountExceeded_Text";
        public const string MSGMaxSigLineCountExceeded_Text = "MSGMaxSigLineCountExceeded_Text";

        /// <summary>Составной ключ: раздел/подраздел/имя.</summary>
        public static string Key(params string[] parts)
        {
            // Key("A", "B", "C") gives "A/B/C". A single part is returned unchanged.
            return string.Join("/", parts);
        }
    }
}
