using System.Windows.Forms;
using Telvanor.Configuration;
using Telvanor.GUI.Common.Forms.FormManager;
using Telvanor.GUI.Common.Properties;
using Core.Events;
using Core.Managment;
using Engine;
using Localization;
using System.ComponentModel;

namespace Telvanor.GUI.Common.Controls.StatusPanel {
    partial class ToolStripCheckerCRC 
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
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
