/*
 * Node item for tool strips that stores a ToolStripName for IToolStripItem. It derives directly
 * from NodeDropDownItem, so unlike NodeAllDropDownItem it carries no shortcut keys.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Commands;

namespace Engine.Controls.Actions
{
    public class NodeToolStripDropDownItem : NodeDropDownItem, IToolStripItem
    {
        #region Fields (1) 

        private string _name;

        #endregion Fields 

        public NodeToolStripDropDownItem(string text, BaseCommand command, EventHandler onClick, Image icon)
            : base(text, command, onClick, icon)
        {
        }

        #region Properties (1) 

        /// <summary>
        /// Null until assigned.
        /// </summary>
        public string ToolStripName
        {
            get { return _name; }
            set { _name = value; }
        }

        #endregion Properties 
    }
}
