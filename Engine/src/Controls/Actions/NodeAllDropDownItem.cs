/*
 * Context-menu node item that also implements IToolStripItem by storing a ToolStripName. Its
 * constructors forward to NodeContextMenuStripItem, so it keeps shortcut-key support.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Commands;

namespace Engine.Controls.Actions
{
    public class NodeAllDropDownItem : NodeContextMenuStripItem, IToolStripItem
    {
        #region Fields (1) 

        private string _name;

        #endregion Fields 

        /// <summary>
        /// Text-only item with no icon, no click handler and no command.
        /// </summary>
        public NodeAllDropDownItem(string text)
            : base(text, null, null)
        {
        }

        /// <summary>
        /// The only constructor here that sets a tooltip.
        /// </summary>
        public NodeAllDropDownItem(string text, Image icon, EventHandler onClick, string toolTipText)
            : base(text, icon, onClick)
        {
            ToolTipText = toolTipText;
        }

        public NodeAllDropDownItem(string text, BaseCommand command, EventHandler onClick, Image icon)
            : base(text, command, onClick, icon)
        {
        }

        public NodeAllDropDownItem(string text, BaseCommand command, EventHandler onClick, bool numerator, Image icon)
            : base(text, command, onClick, numerator, icon)
        {
        }

        #region Properties (1) 

        /// <summary>
        /// Only stored here, and null until set.
        /// </summary>
        public string ToolStripName
        {
            get { return _name; }
            set { _name = value; }
        }

        #endregion Properties 
    }
}
