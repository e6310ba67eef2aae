/*
 * Node item that implements IContextMenuStripItem by holding shortcut keys, which
 * ContextMenuStripBuilder copies onto the menu items it builds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Commands;

namespace Engine.Controls.Actions
{
    public class NodeContextMenuStripItem : NodeDropDownItem, IContextMenuStripItem
    {
        /// <summary>
        /// Defaults to Keys.None until SetShortcutKeys is called.
        /// </summary>
        private Keys _keys;

        /// <summary>
        /// Passes a null command, so a click only raises the handler.
        /// </summary>
        public NodeContextMenuStripItem(string text, Image icon, EventHandler onClick)
            : base(text, null, onClick, icon)
        {
        }

        public NodeContextMenuStripItem(string text, BaseCommand command, EventHandler onClick, Image icon)
            : base(text, command, onClick, icon)
        {
        }

        public NodeContextMenuStripItem(string text, BaseCommand command, EventHandler onClick, bool numerator, Image icon)
            : base(text, command, onClick, numerator, icon)
        {
        }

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
