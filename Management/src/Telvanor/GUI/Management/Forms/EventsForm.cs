/*
 * Event window that hosts a single MainEventPanel filling the form, gives it a localized caption,
 * and hands saving and loading of its configuration to that panel.
 */
using System;
using Core;
using Engine;
using Telvanor.GUI.Management.Controls.EventPanel;

namespace Telvanor.GUI.Management.Forms
{
	/// <summary>
	/// Summary description for EventsForm.
	/// </summary>
	public class EventsForm : Common.Forms.FormManager.RegisteredForm, Configuration.ISavableControl
	{
        private System.ComponentModel.IContainer components;
        private MainEventPanel MainEventPanelControl;

        /// <summary>
        /// Fixed identifier that GetFormID returns for this form.
        /// </summary>
        public static readonly Guid ID = new Guid("3B88C15A-865E-4350-9841-FC9499661132");

        public EventsForm()
        {
            InitializeComponent();
        }
		
        #region Methods
        private void InitText()
        {
            Text = Localization.LocString.KeyToString("Events");
        }

        /// <summary>
        /// The caption is set here, after the constructor, replacing the placeholder text set by
        /// InitializeComponent.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            InitText();
        }

		#region ISavableControl members
        public override Guid GetFormID()
        {
            return ID;
        }

        /// <summary>
        /// Exposes the hosted panel through its EventPanel base type.
        /// </summary>
        public Controls.EventPanel.EventPanel Panel
        {
            get { return MainEventPanelControl; }
        }

        /// <summary>
        /// Both configuration methods pass straight through to the panel, so the saved XML node is
        /// whatever the panel produces.
        /// </summary>
        public System.Xml.XmlNode SaveConfiguration(System.Xml.XmlDocument mainXmlDocument)
		{
            return MainEventPanelControl.SaveConfiguration(mainXmlDocument);
		}

        public void LoadConfiguration(System.Xml.XmlNode xmlConfiguration)
		{
            MainEventPanelControl.LoadConfiguration(xmlConfiguration);
		}
		#endregion ISavableControl members

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            MainEventPanelControl = new MainEventPanel();
            SuspendLayout();
            // 
            // MainEventPanelControl
            // 
            MainEventPanelControl.Dock = System.Windows.Forms.DockStyle.Fill;
            MainEventPanelControl.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            MainEventPanelControl.Location = new System.Drawing.Point(0, 0);
            MainEventPanelControl.Name = "MainEventPanelControl";
            MainEventPanelControl.Size = new System.Drawing.Size(392, 199);
            MainEventPanelControl.TabIndex = 0;
            // 
            // EventsForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(392, 199);
            Controls.Add(MainEventPanelControl);
            Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            Name = "EventsForm";
            Text = "EventsForm";
            ResumeLayout(false);
        }
		#endregion Methods
	}
}
