using Localization;

namespace Core.tree
{
    /// <summary>
    /// Локализованные подписи узлов дерева.
    /// </summary>
    public class LS
    {
        /// <summary>
        /// One shared instance. Haux looks its key up on every access instead of caching the text.
        /// </summary>
        private static readonly LS instance = new LS();

        public static LS Instance
        {
            get { return instance; }
        }

        /// <summary>Подпись узла линии S1.</summary>
        public string Haux
        {
            get { return LocString.KeyToString("Haux"); }
        }
    }
}
