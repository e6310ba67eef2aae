using Localization;
namespace Engine.Media
{
    public partial class SoundsPanel : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;

        public SoundLoadControl fileLoadControl3;
        public SoundLoadControl fileLoadControl1;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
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
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.fileLoadControl3 = new Engine.Media.SoundLoadControl();
            this.fileLoadControl1 = new Engine.Media.SoundLoadControl();
            this.SuspendLayout();
            // 
            // fileLoadControl3
            // 
            this.fileLoadControl3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.fileLoadControl3.FileName = "";
            this.fileLoadControl3.Location = new System.Drawing.Point(3, 52);
            this.fileLoadControl3.Name = "fileLoadControl3";
            this.fileLoadControl3.Size = new System.Drawing.Size(429, 43);
            this.fileLoadControl3.TabIndex = 0;
            this.fileLoadControl3.Title = "Выбор звукового файла №2";
            // 
            // fileLoadControl1
            // 
            this.fileLoadControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.fileLoadControl1.FileName = "";
            this.fileLoadControl1.Location = new System.Drawing.Point(3, 3);
            this.fileLoadControl1.Name = "fileLoadControl1";
            this.fileLoadControl1.Size = new System.Drawing.Size(429, 43);
            this.fileLoadControl1.TabIndex = 0;
            this.fileLoadControl1.Title = "Выбор звукового файла №1";
            // 
            // SoundsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fileLoadControl3);
            this.Controls.Add(this.fileLoadControl1);
            this.Name = "SoundsPanel";
            this.Size = new System.Drawing.Size(435, 94);
            this.ResumeLayout(false);

        }

        #endregion


        private void LocalizeTitles()
        {
            fileLoadControl3.Title = LocString.KeyToString("RcsLogic_strPlay_start");
            fileLoadControl1.Title = LocString.KeyToString("RcsLogic_strPlay_main");
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            LocalizeTitles();
        }
    }
}
