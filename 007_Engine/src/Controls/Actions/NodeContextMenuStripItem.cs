using System.Windows.Forms;

namespace Engine.Controls.Actions
{
    public class NodeContextMenuStripItem : NodeDropDownItem, IContextMenuStripItem
    {
        private Keys _keys;

        #region IContextMenuStripItem implementation
        public Keys GetShortcutKeys()
        {
            return _keys;
        }

        public void SetShortcutKeys(Keys keys)
        {
            _keys = keys;
        }
        #endregion
    }
}
