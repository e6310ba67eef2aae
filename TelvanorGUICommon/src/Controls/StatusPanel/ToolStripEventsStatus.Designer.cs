using System.ComponentModel;
using System.Windows.Forms;
using Engine;
using Core.Events;
using Localization;
using Core;

namespace Telvanor.GUI.Common.Controls.StatusPanel
{
    partial class ToolStripEventsStatus
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

    }
}
