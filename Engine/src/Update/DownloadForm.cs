/*
 * Shows a small modal progress dialog for a download whose total byte count is passed in.
 * ChangeProgress is fed from download callbacks; it records the received position and maps it to a
 * percentage on the bar. A 500 ms timer, started when the form is first shown, closes the form
 * once that position reaches the total. The button is the form's cancel button with a Cancel
 * result, so clicking it closes the dialog.
 */
namespace Engine.Update
{
	using System;
	using System.Drawing;
	using System.Drawing.Text;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Core;
	using Localization;


	public class DownloadForm : Core.Form
	{
		Timer timer;
		double currentPosition = 0;
		int size;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Button cancelButton;
		public DownloadForm(string description, int size)
		{
			InitializeComponent();
			this.Text = description;
			this.size=size;
			this.timer = new Timer();
			this.timer.Interval = 500;
			this.timer.Tick+=new EventHandler(cancelButton_Click);
		}
		private void ChangeText()
		{
			this.cancelButton.Text=LocString.KeyToString("Close");
		}
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			this.ChangeText();
		}
		// close the form once the download is complete
		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			if(this.currentPosition>=this.size)
				this.Close();			
		}
		private void FormLoad(object sender, System.EventArgs e)
		{
			currentPosition=0;
			this.timer.Start();
		}
		public void ChangeProgress(int currentPosition, string currentDescription)
		{
			// Download callbacks run off the UI thread, so the call is re-posted through Invoke
			// with the same arguments before any control is touched.
			if(this.progressBar.InvokeRequired)
			{
				DownloadChangeProgress d = new DownloadChangeProgress(this.ChangeProgress);
				this.Invoke(d, new object[]{currentPosition,currentDescription});
			}
			else
			{
				this.currentPosition=currentPosition;
				// Scales received bytes to 0–100; for example, 512 of 2048 bytes gives 25.
				this.progressBar.Value=(int)(this.currentPosition*100.0/this.size);
			}
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(12, 12);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(358, 23);
			this.progressBar.TabIndex = 0;
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(383, 12);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// DownloadForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(468, 46);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.progressBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DownloadForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DownloadForm";
			this.Shown+=new EventHandler(FormLoad);
			this.ResumeLayout(false);

		}
		#endregion
		
	}
}
