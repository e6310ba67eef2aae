/*
 * Modal chooser between a new and an old event: both buttons close the form with DialogResult.OK,
 * and their click handlers record the choice in IsNewEvent for the caller to read after
 * ShowDialog.
 */
using System;
using System.Windows.Forms;
using Core.Common;

namespace Engine.Commands.AddressManagment.Testing
{
	/// <summary>
	/// Выбор типа события
	/// </summary>
	public class SelectEventTypeDialog : Form
	{
		/// <summary>
		/// Defaults to false, so a fresh form closed without a button click reads as the old event.
		/// </summary>
		public bool IsNewEvent;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
            this.new_btn = new System.Windows.Forms.Button();
            this.old_btn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // new_btn
            // 
            this.new_btn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.new_btn.Location = new System.Drawing.Point(12, 12);
            this.new_btn.Name = "new_btn";
            this.new_btn.Size = new System.Drawing.Size(143, 23);
            this.new_btn.TabIndex = 0;
            this.new_btn.Text = "Новый";
            this.new_btn.UseVisualStyleBackColor = true;
            this.new_btn.Click += new System.EventHandler(this.New_btn_Click);
            // 
            // old_btn
            // 
            this.old_btn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.old_btn.Location = new System.Drawing.Point(161, 12);
            this.old_btn.Name = "old_btn";
            this.old_btn.Size = new System.Drawing.Size(149, 23);
            this.old_btn.TabIndex = 1;
            this.old_btn.Text = "Старый";
            this.old_btn.UseVisualStyleBackColor = true;
            this.old_btn.Click += new System.EventHandler(this.Old_btn_Click);
            // 
            // SelectEventTypeDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(322, 47);
            this.Controls.Add(this.old_btn);
            this.Controls.Add(this.new_btn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectEventTypeDialog";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Тип события";
            this.ResumeLayout(false);
		}

        private Button new_btn;

        private Button old_btn;

        private void New_btn_Click(object sender, EventArgs e)
        {
            IsNewEvent = true;
        }

        private void Old_btn_Click(object sender, EventArgs e)
        {
            IsNewEvent = false;
        }
	}
}
