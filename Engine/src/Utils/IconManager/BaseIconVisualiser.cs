/*
 * Resolves a visualiser's small and big image keys by asking the application's icon manager with
 * the subclass-supplied key, and falls back to the inherited Key when the manager returns null or
 * empty.
 */
using Core.Visualizer;

namespace Engine.Utils.IconManager
{
    public abstract class BaseIconVisualiser : BaseVisualiser
    {
        protected abstract string GetIconManagerKey();

        public override string GetGostKey()
        {
            var icon = ApplicationManager.Instance.GetIconManager().GetImageKey(GetIconManagerKey());
            if (string.IsNullOrEmpty(icon)) return Key;

            return icon;
        }

        public override string GetGostBigKey()
        {
            var icon = ApplicationManager.Instance.GetIconManager().GetBigImageKey(GetIconManagerKey());
            if (string.IsNullOrEmpty(icon)) return Key;

            return icon;
        }
    }
}
