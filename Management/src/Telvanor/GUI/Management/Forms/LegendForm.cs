/*
 * Registered window with a localized caption that shows a single scrolling LegendPanel, which
 * fills the form inside a 3-pixel padding.
 */
using System;
using Core;
using Engine;

namespace Telvanor.GUI.Management.Forms
{
	/// <summary>
	/// Summary description for LegendForm.
	/// </summary>
	public class LegendForm : Common.Forms.FormManager.RegisteredForm
    { 
        private System.ComponentModel.IContainer components;
        private Controls.LegendPanel legendPanel;

        /// <summary>
        /// Fixed identifier that GetFormID returns for this form.
        /// </summary>
        public static readonly Guid ID = new Guid("1445C63B-D3EC-49a3-93A5-7A3E6C82C774");

        public LegendForm()
        {
            InitializeComponent();
        }
		
        #region Methods
        private void InitText()
        {
            Text = Localization.LocString.KeyToString("LegendCaption");
        }

        /// <summary>
        /// Replaces the designer's placeholder caption with the localized one once the control is
        /// created.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            InitText();
        }

        public override Guid GetFormID()
        {
            return ID;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            legendPanel = new Controls.LegendPanel();
            SuspendLayout();
            // 
            // legendPanel
            // 
            legendPanel.AutoScroll = true;
            legendPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            legendPanel.Location = new System.Drawing.Point(3, 3);
            legendPanel.Name = "legendPanel";
            legendPanel.Size = new System.Drawing.Size(193, 243);
            legendPanel.TabIndex = 0;
            // 
            // LegendForm
            // 
            AutoScroll = true;
            ClientSize = new System.Drawing.Size(199, 249);
            Controls.Add(legendPanel);
            Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            Name = "LegendForm";
            Padding = new System.Windows.Forms.Padding(3);
            Text = "Legend";
            ResumeLayout(false);
        }

        #endregion Methods

    }
}
