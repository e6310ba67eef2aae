using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Logger;
using Localization;

namespace Engine.Dialogs
{
    /// <summary>
    /// Диалог хода работы потока конфигурирования: общий и текущий прогресс, их описания, OK/Отмена.
    /// Поток (thread) сообщает о ходе работы через ChangeProgress: 100 - работа окончена, -1 - ошибка.
    /// </summary>
    public class BaseProgressDialog : Form
    {
        protected Logger log;
        protected BaseConfigThread thread;
        /// <summary>Показывать ли сообщение об успешном окончании.</summary>
        protected bool showOkDialog = true;
        /// <summary>Описание выполняемой работы.</summary>
        protected string description;
        protected Button btOK;
        protected Button btCancel;
        protected ProgressBar progressAll;
        protected ProgressBar progressCurrent;
        protected Label labelAll;
        protected Label labelCurrent;
        private readonly Label labelSpeed;
        private bool finished;

        public BaseProgressDialog()
            : this(string.Empty)
        {
        }

        public BaseProgressDialog(string description)
        {
            this.description = description;
            log = ApplicationManager.Instance.GetLogger();
            labelAll = new Label();
            progressAll = new ProgressBar();
            labelCurrent = new Label();
            progressCurrent = new ProgressBar();
            btOK = new Button();
            btCancel = new Button();
            labelSpeed = new Label();
            SuspendLayout();
            labelAll.Location = new Point(12, 9);
            labelAll.Size = new Size(401, 30);
            labelAll.Text = description;
            progressAll.Location = new Point(12, 42);
            progressAll.Size = new Size(401, 18);
            labelCurrent.Location = new Point(12, 66);
            labelCurrent.Size = new Size(401, 18);
            progressCurrent.Location = new Point(12, 87);
            progressCurrent.Size = new Size(401, 18);
            labelSpeed.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            labelSpeed.Location = new Point(12, 119);
            labelSpeed.Size = new Size(230, 18);
            btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btOK.Location = new Point(257, 115);
            btOK.Size = new Size(75, 23);
            btOK.Text = "OK";
            btOK.Name = "btOK";
            btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btCancel.Location = new Point(338, 115);
            btCancel.Size = new Size(75, 23);
            btCancel.Text = LocString.KeyToString("Cancel");
            btCancel.Name = "btCancel";
            btCancel.Click += (sender, e) => btCancel_Click(sender, e);
            ClientSize = new Size(425, 150);
            Controls.AddRange(new Control[] { labelAll, progressAll, labelCurrent, progressCurrent, labelSpeed, btOK, btCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = description;
            ResumeLayout(false);
        }

        /// <summary>Работа потока окончена успешно.</summary>
        public bool Result
        {
            get { return finished && thread != null && thread.Result; }
        }

        /// <summary>Ход работы потока (вызывается из потока).</summary>
        protected void ChangeProgress(int allPosition, string allDescription, int currentPosition, string currentDescription)
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
            {
                BeginInvoke(new ChangeProgress(ChangeProgress), allPosition, allDescription, currentPosition, currentDescription);
                return;
            }
            if (!string.IsNullOrEmpty(allDescription))
                labelAll.Text = allDescription;
            if (!string.IsNullOrEmpty(currentDescription))
                labelCurrent.Text = currentDescription;
            if (allPosition == -1 || currentPosition == -1)
            {
                finished = true;
                btOK.Enabled = true;
                btCancel.Enabled = false;
                Core.MessageBox.Show(allDescription, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            progressAll.Value = Math.Max(progressAll.Minimum, Math.Min(progressAll.Maximum, allPosition));
            progressCurrent.Value = Math.Max(progressCurrent.Minimum, Math.Min(progressCurrent.Maximum, currentPosition));
            if (allPosition >= progressAll.Maximum)
            {
                finished = true;
                btOK.Enabled = true;
                btCancel.Enabled = false;
                if (showOkDialog)
                    Core.MessageBox.Show(string.IsNullOrEmpty(allDescription) ? description : allDescription, Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    btOK_Click(this, EventArgs.Empty);
            }
        }

        /// <summary>Скорость обмена с устройством (вызывается из потока).</summary>
        protected void OnShowSpeed(string value)
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
            {
                BeginInvoke(new ShowSpeed(OnShowSpeed), value);
                return;
            }
            labelSpeed.Text = value;
        }

        protected virtual void btOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        protected virtual void btCancel_Click(object sender, EventArgs e)
        {
            if (thread != null && !finished)
                thread.Stop();
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
