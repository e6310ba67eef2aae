using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace BaseAdapter
{
    /// <summary> Класс окна, соответствующее окно, предоставляющее пользователю выбор адаптеров при поиске адаптеров</summary>
    public class OpenAdapterForm : Core.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// IsTest is assigned before InitializeComponent, so it already holds the caller's value
        /// while the designer code runs.
        /// </summary>
        public OpenAdapterForm(bool isTest)
        {
            IsTest = isTest;
            InitializeComponent();
        }

#region custom Method

        //перевод элементов формы
        private void LocalizeForm()
        {
            // Called from OnCreateControl, after InitializeComponent. These texts replace the
            // designer placeholders, and the label shows "label1" until the control is created.
            label1.Text = Localization.LocString.KeyToString("201101101360");
            Text = Localization.LocString.KeyToString("201101101300");
        }

#endregion custom Method

#region Virtual Methods

        ///<summary>Вызывается при создании элемента управления.</summary>
        protected override void OnCreateControl()
        {
            // Выполнение исходного метода по созданию элемента управления
            base.OnCreateControl();
            // Вызов локализации 
            this.LocalizeForm();
        }

        /// <summary> Метод очистки всех используемых ресурсов. </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on explicit disposal, not on the finalizer path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base call runs in both cases so the form's own resources are released too.
            base.Dispose(disposing);
        }

#endregion Virtual Methods

#region component Methods
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // label1
            //
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(390, 39);
            this.label1.TabIndex = 1;
            this.label1.Text = "label1";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // OpenAdapterForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(414, 57);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OpenAdapterForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Диалоговое окно с запросом адреса Адаптера";
            this.ResumeLayout(false);

        }
#endregion component Methods
    }
}
