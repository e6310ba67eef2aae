namespace Telvanor.GUI.Config.Dialogs
{
    partial class SystemSelectDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.gbSystemType = new System.Windows.Forms.GroupBox();
            this.rbMshs = new System.Windows.Forms.RadioButton();
            this.rbBshs = new System.Windows.Forms.RadioButton();
            this.chIgnoreChecks = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            this.gbSystemType.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chIgnoreChecks);
            this.panel1.Location = new System.Drawing.Point(0, 114);
            this.panel1.Size = new System.Drawing.Size(366, 38);
            this.panel1.Controls.SetChildIndex(this.btOK, 0);
            this.panel1.Controls.SetChildIndex(this.btCancel, 0);
            this.panel1.Controls.SetChildIndex(this.chIgnoreChecks, 0);
            // 
            // btCancel
            // 
            this.btCancel.Location = new System.Drawing.Point(268, 5);
            // 
            // btOK
            // 
            this.btOK.Location = new System.Drawing.Point(187, 5);
            this.btOK.Click += new System.EventHandler(this.OnButtonOkClick);
            // 
            // gbSystemType
            // 
            this.gbSystemType.Controls.Add(this.rbMshs);
            this.gbSystemType.Controls.Add(this.rbBshs);
            this.gbSystemType.Location = new System.Drawing.Point(12, 12);
            this.gbSystemType.Name = StringTable.Get(-625381705);
            this.gbSystemType.Size = new System.Drawing.Size(342, 100);
            this.gbSystemType.TabIndex = 1;
            this.gbSystemType.TabStop = false;
            this.gbSystemType.Text = StringTable.Get(-625381721);
            // 
            // rbMshs
            // 
            this.rbMshs.AutoSize = true;
            this.rbMshs.Location = new System.Drawing.Point(16, 51);
            this.rbMshs.Name = StringTable.Get(-625381758);
            this.rbMshs.Size = new System.Drawing.Size(288, 17);
            this.rbMshs.TabIndex = 1;
            this.rbMshs.Text = StringTable.Get(-625381748);
            this.rbMshs.UseVisualStyleBackColor = true;
            // 
            // rbBshs
            // 
            this.rbBshs.AutoSize = true;
            this.rbBshs.Checked = true;
            this.rbBshs.Location = new System.Drawing.Point(16, 19);
            this.rbBshs.Name = StringTable.Get(-625381843);
            this.rbBshs.Size = new System.Drawing.Size(267, 17);
            this.rbBshs.TabIndex = 0;
            this.rbBshs.TabStop = true;
            this.rbBshs.Text = StringTable.Get(-625381860);
            this.rbBshs.UseVisualStyleBackColor = true;
            // 
            // chIgnoreChecks
            // 
            this.chIgnoreChecks.AutoSize = true;
            this.chIgnoreChecks.Location = new System.Drawing.Point(12, 9);
            this.chIgnoreChecks.Name = StringTable.Get(-625381447);
            this.chIgnoreChecks.Size = new System.Drawing.Size(143, 17);
            this.chIgnoreChecks.TabIndex = 4;
            this.chIgnoreChecks.Text = StringTable.Get(-625381463);
            this.chIgnoreChecks.UseVisualStyleBackColor = true;
            this.chIgnoreChecks.Visible = false;
            // 
            // SystemSelectDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(366, 152);
            this.Controls.Add(this.gbSystemType);
            this.Name = StringTable.Get(-625381510);
            this.Text = StringTable.Get(-625381551);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.gbSystemType, 0);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.gbSystemType.ResumeLayout(false);
            this.gbSystemType.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox gbSystemType;
        private System.Windows.Forms.RadioButton rbMshs;
        private System.Windows.Forms.RadioButton rbBshs;
        private System.Windows.Forms.CheckBox chIgnoreChecks;
    }
}
