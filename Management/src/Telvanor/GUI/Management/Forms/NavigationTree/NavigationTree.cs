/*
 * Provides a closable, registered window, identified by ID, whose client area is filled by the
 * navigation tree control. On each layout change from the form manager, it hides itself under the
 * two list data models and shows itself when it is hidden and the project has more than one
 * segment. Its title is loaded from localized strings once the control is created.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telvanor.GUI.Common.Properties;
using Telvanor.GUI.Common.Forms.FormManager;
using Localization;
using Engine;
using Core.Common;
using Core.tree.TreeBuilders;

namespace Telvanor.GUI.Management.Forms.NavigationTree
{
	public class NavigationTree : RegisteredForm
	{
		private IContainer components;
		private readonly DataController dataController = ApplicationManager.Instance.GetDataController();
		private NavigationFormControl navigationFormControl;
		/// <summary>
		/// The form manager looks up this form's description and visibility by this ID.
		/// </summary>
		public static readonly Guid ID = new Guid("{863a6b41-161f-4996-8f03-d5224f723072}");

		public NavigationTree()
		{
			this.InitializeComponent();

			FormManager.Instance.ChangeLayout += this.Instance_ChangeLayout;
		}

		public override Guid GetFormID()
		{
			return ID;
		}

		/// <summary>
		/// Only a visible form is hidden under a list model. A hidden one falls through to the
		/// segment count check like any other model; for example, a hidden form with 3 segments is
		/// shown, while one with 1 segment stays hidden.
		/// </summary>
		private void Instance_ChangeLayout()
		{
			FormDescription formDescription = FormManager.Instance.GetFormDescriptor(ID);
			if (formDescription == null)
				return;

			bool visible = formDescription.Visible;

			if (this.dataController.GetDataModelType() == BuilderTypeEnum.ListBuilder)
			{
				if (visible)
				{
					FormManager.Instance.HideForm(ID);
					return;
				}
			}
			if (this.dataController.GetDataModelType() == BuilderTypeEnum.ListBuilderByType)
			{
				if (visible)
				{
					FormManager.Instance.HideForm(ID);
					return;
				}
			}

			if (!visible && this.dataController.GetSegments(this, Guid.Empty).Count > 1)
			{
				FormManager.Instance.ShowForm(ID);
			}
		}

		private void Instance_ChangeLayout(object sender, EventArgs e)
		{
			this.Instance_ChangeLayout();
		}

		
		private void NavigationTree_LoadLocale(object sender, EventArgs e)
		{
			this.Text = LocString.KeyToString("67d5c094-8456-4b02-845d-844604ab1809");
		}

		/// <summary>
		/// The localized title replaces the placeholder text set in InitializeComponent.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			this.NavigationTree_LoadLocale(this, EventArgs.Empty);
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			Size preferred = this.navigationFormControl.GetPreferredSize(proposedSize);
			// The control's preferred width is kept, and a fixed 36 is added to its preferred
			// height.
			return new Size(preferred.Width, preferred.Height + 36);
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (this.components != null) {
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}



		private void InitializeComponent() {
			this.navigationFormControl = new Telvanor.GUI.Management.Forms.NavigationTree.NavigationFormControl();
			this.SuspendLayout();
			// 
			// navigationFormControl
			// 
			this.navigationFormControl.Location = new System.Drawing.Point(0, 0);
			this.navigationFormControl.Name = "navigationFormControl";
			this.navigationFormControl.Size = new System.Drawing.Size(527, 303);
			this.navigationFormControl.TabIndex = 0;
			this.navigationFormControl.Dock = DockStyle.Fill;
			// 
			// NavigationTree
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(527, 303);
			this.Controls.Add(this.navigationFormControl);
			this.Name = "NavigationTree";
			this.Text = "NavigationTree";
			this.Icon = Resources.master;
			this.CloseButtonVisible = true;
			this.navigationFormControl.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
