using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Core.tree;
using Engine;
using Localization;

namespace GarmeNex.HWUsers.User
{
    /// <summary>
    /// Ввод цифрового пароля пользователя (до 6 цифр, по цифре в байте, остаток 0xFF)
    /// </summary>
    public class DiqitalPasswordEditor : UITypeEditor
    {
        /// <summary>
        /// Matches the six-byte password block; unused positions stay 0xFF, the same filler
        /// Prog_ver1 writes when a user has no password.
        /// </summary>
        private const int PasswordLength = 6;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var info = context == null ? null : context.Instance as Info;
            if (info == null || provider == null)
                return value;
            var service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (service == null)
                return value;

            // Only the dialog is built here; the value is taken only after OK, validation and the
            // duplicate check pass.
            using (var form = new Form())
            {
                var box = new TextBox { Dock = DockStyle.Top, MaxLength = PasswordLength, UseSystemPasswordChar = true };
                var ok = new Button { Text = LocString.KeyToString("Common_OK"), DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Text = LocString.KeyToString("@+User_InfoID528");
                form.ClientSize = new System.Drawing.Size(220, 60);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.AcceptButton = ok;
                form.Controls.Add(ok);
                form.Controls.Add(box);
                if (service.ShowDialog(form) != DialogResult.OK)
                    return value;

                string text = box.Text;
                // MaxLength caps input at six characters; empty or non-digit input keeps the old
                // value.
                if (text.Length == 0 || !text.All(char.IsDigit))
                {
                    Core.MessageBox.Show(LocString.KeyToString("@+User_DigitalPasswordDigitsOnly"), LocString.KeyToString("@+User_InfoID807"),
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return value;
                }

                // One digit per byte, rest filled. Example: "123" gives { 1, 2, 3, 0xFF, 0xFF,
                // 0xFF }.
                byte[] password = Enumerable.Repeat((byte)0xFF, PasswordLength).ToArray();
                for (int i = 0; i < text.Length; i++)
                    password[i] = (byte)(text[i] - '0');

                DataController controller = ApplicationManager.Instance.GetDataController();
                // System users are checked against all system users; other users only against
                // users of their own segment.
                List<CustomTreeNode> users = info.IsSystemUser ? controller.GetSysUsers(this) : controller.GetUsers(this, info.Owner.SegmentGuid);
                foreach (HWUserTreeNode user in users.OfType<HWUserTreeNode>())
                {
                    // The user being edited is skipped by reference, and only users with the same
                    // password type can clash.
                    if (user.Info != info && user.UserInfo.PasswordType == info.PasswordType &&
                        Engine.Utils.Arrays.Equal(user.UserInfo.Password, password))
                    {
                        Core.MessageBox.Show(LocString.KeyToString("@+User_InfoID894") + user.CustomAddres,
                            LocString.KeyToString("@+User_InfoID807"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return value;
                    }
                }
                info.Password = password;
                // The owner is marked as not programmed so the new password has to be written
                // again.
                info.Owner.DropProgrammed();
            }
            // Password is set by now, so this returns the masked text rather than an empty string.
            return info.DigitalKey;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return context != null ? UITypeEditorEditStyle.Modal : base.GetEditStyle(context);
        }
    }
}
