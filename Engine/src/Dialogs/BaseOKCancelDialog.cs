using System;
using System.Drawing;
using System.Windows.Forms;

namespace Engine.Dialogs
{
    /// <summary>
    /// Диалог с кнопками OK и Отмена: OK закрывает его с DialogResult.OK, Отмена - с DialogResult.Cancel.
    /// Кнопки лежат на панели panel1 внизу окна (наследники добавляют на неё свои кнопки).
    /// </summary>
    public class BaseOKCancelDialog : Form
    {
        protected Panel panel1;
        protected Button btOK;
        protected Button btCancel;

        public BaseOKCancelDialog()
        {
            panel1 = new Panel();
            btOK = new Button();
            btCancel = new Button();
            SuspendLayout();
            panel1.SuspendLayout();
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new Point(0, 235);
            panel1.Name = "panel1";
            panel1.Size = new Size(384, 38);
            btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btOK.Location = new Point(216, 8);
            btOK.Name = "btOK";
            btOK.Size = new Size(75, 23);
            btOK.Text = "OK";
            btOK.Click += (sender, e) => btOK_Click(sender, e);
            btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btCancel.Location = new Point(297, 8);
            btCancel.Name = "btCancel";
            btCancel.Size = new Size(75, 23);
            btCancel.Text = Localization.LocString.KeyToString("Cancel");
            btCancel.Click += (sender, e) => btCancel_Click(sender, e);
            panel1.Controls.Add(btOK);
            panel1.Controls.Add(btCancel);
            ClientSize = new Size(384, 273);
            Controls.Add(panel1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            panel1.ResumeLayout(false);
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
