/*
 * Declares a menu item contract whose keyboard shortcut can be read and assigned.
 */
using System.Windows.Forms;


namespace Engine.Controls.Actions
{
    public interface IContextMenuStripItem
    {
        Keys GetShortcutKeys();
        void SetShortcutKeys(Keys keys);
    }
}
