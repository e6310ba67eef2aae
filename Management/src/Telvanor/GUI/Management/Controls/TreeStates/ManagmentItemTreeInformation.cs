/*
 * Shows a dialog built around a TreeInfo tree, with a Load button, an auto-refresh check box, a
 * progress bar and a close button that acts as the Cancel button. The constructor restores the
 * auto-refresh choice from the user configuration. Toggling the box pauses or resumes the tree's
 * loader and saves the choice back. The Load button asks the tree for a device read only when the
 * segment is running without a connection error, and the four Get overrides hand these controls to
 * the base card.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Telvanor.Configuration;
using Telvanor.GUI.Management.Forms;
using Core.Managment;

using Engine;

using Localization;

namespace Telvanor.GUI.Management.Controls.TreeStates
{
	public class ManagmentItemTreeInformation : BaseManagmentItemCard
	{
		#region Fields
		private IContainer components;

		private System.Windows.Forms.Button closeBtn;
		private System.Windows.Forms.CheckBox autoRefresh;
		private TreeInfo mainTree;
		private System.Windows.Forms.Button actualization;
		private System.Windows.Forms.ProgressBar actualizationProgress;
		#endregion Fields

		#region ctor
		public ManagmentItemTreeInformation()
		{
			InitializeComponent();
			// Defaults to false when the parameter is absent. The designer has just set Checked to
			// true with the handler attached, so a false value here raises OnCheckedChanged.
			var checkStatus = (((BaseConfiguration)Telvanor.Configuration.Configuration.Instance).GetBoolParameter("CardTreeInfoAutoRefresh", false));
			autoRefresh.Checked = checkStatus;
		}
		#endregion ctor

		#region Private Metods
		private void InitializeComponentStringsLoc()
		{
			closeBtn.Text = LocString.KeyToString("CloseCurrentItem");
			autoRefresh.Text = LocString.KeyToString("AutoRefreshShortAddress");
			Text = LocString.KeyToString("ManagmentItemTreeInformationAddress");
			actualization.Text = LocString.KeyToString("ActualizationAddress");
		}
		#endregion Private Metods

		#region Overrides
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			// Runs after the base setup so the localized texts replace the designer's captions.
			InitializeComponentStringsLoc();
		}

		private void OnCheckedChanged(object sender, EventArgs e)
		{
			// When showAutoUpdate is false the toggle neither pauses nor resumes the tree, and the
			// choice is not saved.
			if (!showAutoUpdate) return;

			if (autoRefresh.Checked) mainTree.Resume();
			else mainTree.Pause();

			var bNewValue = autoRefresh.Checked;
			((BaseConfiguration)Telvanor.Configuration.Configuration.Instance).SetUserParameter("CardTreeInfoAutoRefresh", bNewValue);
		}

		private void OnActualizeClick(object sender, EventArgs e)
		{
			// segmnetGuid comes from the base card; a missing, stopped or disconnected segment
			// makes the click do nothing.
			var curSegmentState = ApplicationManager.Instance.GetListenerManager().GetSegmentState(segmnetGuid);
			if (curSegmentState == null) return;
			if (!curSegmentState.IsStarted || curSegmentState.ConnectionError) return;
			mainTree.Touch(true);
		}
		#endregion Overrides

		#region BaseManagmentItemCard
		/// <summary>
		/// These overrides give the base card the tree, progress bar, check box and button it
		/// drives.
		/// </summary>
		protected override TreeInfo GetTreeInfo()
		{
			return mainTree;
		}

		protected override ProgressBar GetLoaderProgressBar()
		{
			return actualizationProgress;
		}

		protected override CheckBox GetLoaderCheckBox()
		{
			return autoRefresh;
		}

		protected override Button GetLoaderButton()
		{
			return actualization;
		}
		#endregion BaseManagmentItemCard

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null ) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.closeBtn = new System.Windows.Forms.Button();
			this.autoRefresh = new System.Windows.Forms.CheckBox();
			this.actualization = new System.Windows.Forms.Button();
			this.actualizationProgress = new System.Windows.Forms.ProgressBar();
			this.mainTree = new TreeInfo();
			this.SuspendLayout();
			// 
			// closeBtn
			// 
			this.closeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.closeBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.closeBtn.Location = new System.Drawing.Point(621, 362);
			this.closeBtn.Name = "closeBtn";
			this.closeBtn.Size = new System.Drawing.Size(75, 23);
			this.closeBtn.TabIndex = 1;
			this.closeBtn.Text = "В архив";
			this.closeBtn.UseVisualStyleBackColor = true;
			// 
			// autoRefresh
			// 
			this.autoRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.autoRefresh.AutoSize = true;
			this.autoRefresh.Checked = true;
			this.autoRefresh.CheckState = System.Windows.Forms.CheckState.Checked;
			this.autoRefresh.Location = new System.Drawing.Point(104, 366);
			this.autoRefresh.Name = "autoRefresh";
			this.autoRefresh.Size = new System.Drawing.Size(104, 17);
			this.autoRefresh.TabIndex = 2;
			this.autoRefresh.Text = "Автоматически";
			this.autoRefresh.UseVisualStyleBackColor = true;
			this.autoRefresh.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
			// 
			// actualization
			// 
			this.actualization.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.actualization.Location = new System.Drawing.Point(12, 362);
			this.actualization.Name = "actualization";
			this.actualization.Size = new System.Drawing.Size(86, 23);
			this.actualization.TabIndex = 1;
			this.actualization.Text = "Загрузить";
			this.actualization.UseVisualStyleBackColor = true;
			this.actualization.Click += new System.EventHandler(this.OnActualizeClick);
			// 
			// actualizationProgress
			// 
			this.actualizationProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.actualizationProgress.Location = new System.Drawing.Point(214, 366);
			this.actualizationProgress.Name = "actualizationProgress";
			this.actualizationProgress.Size = new System.Drawing.Size(136, 17);
			this.actualizationProgress.TabIndex = 3;
			// 
			// mainTree
			// 
			this.mainTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mainTree.Location = new System.Drawing.Point(12, 12);
			this.mainTree.Name = "mainTree";
			this.mainTree.Size = new System.Drawing.Size(684, 344);
			this.mainTree.TabIndex = 0;
			// 
			// ManagmentItemTreeInformation
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.closeBtn;
			this.ClientSize = new System.Drawing.Size(708, 397);
			this.Controls.Add(this.actualizationProgress);
			this.Controls.Add(this.actualization);
			this.Controls.Add(this.closeBtn);
			this.Controls.Add(this.autoRefresh);
			this.Controls.Add(this.mainTree);
			this.Name = "ManagmentItemTreeInformation";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ManagmentItemTreeInformation";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion Windows Form Designer generated code
		#endregion Component Designer generated code
	}
}
