using System.ComponentModel;
using System.Windows.Forms;

namespace Telvanor.GUI.Common.Controls.StatusPanel
{
    partial class SegmentStatusPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private System.Windows.Forms.Label segmentInfo;
        private System.Windows.Forms.ImageList Timer_ImageList;
        private System.Windows.Forms.PictureBox ic_syncro;
        public System.Windows.Forms.Timer greenTimer;
        private Timer _BlinkTimer;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SegmentStatusPanel));
            this.segmentInfo = new System.Windows.Forms.Label();
            this.Timer_ImageList = new System.Windows.Forms.ImageList(this.components);
            this.ic_syncro = new System.Windows.Forms.PictureBox();
            this.greenTimer = new System.Windows.Forms.Timer(this.components);
            this._BlinkTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ic_syncro)).BeginInit();
            this.SuspendLayout();
            // 
            // segmentInfo
            // 
            this.segmentInfo.AutoSize = true;
            this.segmentInfo.Location = new System.Drawing.Point(22, 2);
            this.segmentInfo.Name = "segmentInfo";
            this.segmentInfo.Size = new System.Drawing.Size(126, 13);
            this.segmentInfo.TabIndex = 0;
            this.segmentInfo.Text = "Сегмент не запущен";
            // 
            // Timer_ImageList
            // 
            this.Timer_ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("Timer_ImageList.ImageStream")));
            this.Timer_ImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.Timer_ImageList.Images.SetKeyName(0, "");
            this.Timer_ImageList.Images.SetKeyName(1, "");
            this.Timer_ImageList.Images.SetKeyName(2, "");
            this.Timer_ImageList.Images.SetKeyName(3, "");
            this.Timer_ImageList.Images.SetKeyName(4, "");
            this.Timer_ImageList.Images.SetKeyName(5, "");
            this.Timer_ImageList.Images.SetKeyName(6, "");
            this.Timer_ImageList.Images.SetKeyName(7, "");
            // 
            // ic_syncro
            // 
            this.ic_syncro.Location = new System.Drawing.Point(0, 0);
            this.ic_syncro.Name = "ic_syncro";
            this.ic_syncro.Size = new System.Drawing.Size(16, 16);
            this.ic_syncro.TabIndex = 1;
            this.ic_syncro.TabStop = false;
            // 
            // greenTimer
            // 
            this.greenTimer.Interval = 500;
            this.greenTimer.Tick += new System.EventHandler(this.TimerEventProcessorPictureBox);
            // 
            // _BlinkTimer
            // 
            this._BlinkTimer.Interval = 500;
            this._BlinkTimer.Tick += new System.EventHandler(this.BlinkalkLabel);
            // 
            // SegmentStatusPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);            
            this.Controls.Add(this.ic_syncro);
            this.Controls.Add(this.segmentInfo);
            this.Name = "SegmentStatusPanel";
            this.Size = new System.Drawing.Size(150, 16);            
            ((System.ComponentModel.ISupportInitialize)(this.ic_syncro)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
