namespace Telvanor.GUI.Management.Controls.Segments
{
    partial class SegmentsControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.segmentsListBox = new System.Windows.Forms.CheckedListBox();
            this.SuspendLayout();
            // 
            // segmentsListBox
            // 
            this.segmentsListBox.CheckOnClick = true;
            this.segmentsListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.segmentsListBox.FormattingEnabled = true;
            this.segmentsListBox.Location = new System.Drawing.Point(0, 0);
            this.segmentsListBox.MultiColumn = true;
            this.segmentsListBox.Name = "segmentsListBox";
            this.segmentsListBox.Size = new System.Drawing.Size(474, 79);
            this.segmentsListBox.TabIndex = 0;
            this.segmentsListBox.ColumnWidth = 104;
            this.segmentsListBox.ItemCheck += this.segmentsList_ItemCheck;
            //
            // SegmentsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.segmentsListBox);
            this.Name = "SegmentsControl";
            this.Size = new System.Drawing.Size(474, 79);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckedListBox segmentsListBox;
    }
}
