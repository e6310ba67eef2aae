using System;
using System.Drawing;
using System.Windows.Forms;

namespace Engine.Dialogs
{
    /// <summary>
    /// Диалог с кнопками OK и Отмена: OK закрывает его с DialogResult.OK, Отмена - с DialogResult.Cancel.
    /// </summary>
    public class BaseOKCancelDialog : Form
    {
        protected Button btOK;
        protected Button btCancel;

        public BaseOKCancelDialog()
        {
            btOK = new Button();
            btCancel = new Button();
            SuspendLayout();
            btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btOK.Location = new Point(216, 238);
            btOK.Name = "btOK";
            btOK.Size = new Size(75, 23);
            btOK.Text = "OK";
            btOK.Click += (sender, e) => btOK_Click(sender, e);
            btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btCancel.Location = new Point(297, 238);
            btCancel.Name = "btCancel";
            btCancel.Size = new Size(75, 23);
            btCancel.Text = Localization.LocString.KeyToString("Cancel");
            btCancel.Click += (sender, e) => btCancel_Click(sender, e);
            ClientSize = new Size(384, 273);
            Controls.Add(btOK);
            Controls.Add(btCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }

        public virtual void btOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        public virtual void btCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
