/*
 * Base drop-down item that ties a menu entry to a BaseCommand and to optional numerator settings.
 * ContextMenuStripBuilder gives OnClick to the copies it builds. When the sender is a
 * ToolStripNumerator and the command is AddNode, OnClick sets the command's Count from the numeric
 * up-down. It then raises this item's Click.
 */
using System;
using System.Windows.Forms;
using Core.Commands;
using Engine.Controls.Menu;
using System.Drawing;
using Engine.Commands;

namespace Engine.Controls.Actions
{
    public class NodeDropDownItem : ToolStripDropDownItem
    {
        /// <summary>
        /// When true, ContextMenuStripBuilder renders the item as a ToolStripNumerator that uses
        /// NumeratorCount.
        /// </summary>
        private bool _numerator;
        private int _count;
        readonly BaseCommand _command;

        #region Constructors (1) 
        protected NodeDropDownItem(string text, BaseCommand command, EventHandler onClick, Image icon) : base(text, icon, onClick)
        {
            _command = command;
        }

        protected NodeDropDownItem(string text, BaseCommand command, EventHandler onClick, bool numerator, Image icon) : this(text, command, onClick, icon)
        {
            _numerator = numerator;
        }

        #endregion Constructors 


		#region Properties (3)
		public BaseCommand Command
		{
			get { return _command; }
		}

        public bool Numerator
        {
            get { return _numerator; }
            set { _numerator = value; }
        }

        public int NumeratorCount
        {
            get { return _count; }
            set { _count = value; }
        }
	    #endregion Properties
        #region Methods (1)

        // Public Methods (1) 

        public void OnClick(object sender, EventArgs e)
        {
            ToolStripNumerator item = sender as ToolStripNumerator;
            if (item != null)
            {
                // Other commands ignore the numerator's value.
                if (_command is AddNode)
                {
                    AddNode nodeToAdd = _command as AddNode;
                    if (nodeToAdd != null)
                        nodeToAdd.Count = (int)item.NumericUpDown.Value;
                }
            }
            // Raises this item's own Click, so its handler runs even when the sender is a built
            // copy.
            base.OnClick(e);
        }

        #endregion Methods 


    }
}
