using System;
using System.Windows.Forms;
using Core.Commands.Params;
using Core.tree;
using Engine;
using Localization;

namespace GarmeNex.Dialogs
{
    /// <summary>
    /// Считывание ключа Proximity: прибор сегмента хранит последний поднесенный к считывателю ключ
    /// (команда GetProximity); ключ становится паролем пользователя
    /// </summary>
    public class ProximityKeyForm : Form
    {
        /// <summary>
        /// Only the user node's SegmentGuid is used, to find the segment controller that the key is
        /// read from.
        /// </summary>
        private readonly CustomTreeNode userNode;
        private readonly Label keyLabel = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
        /// <summary>
        /// OK stays disabled until ReadKey gets a key, so the dialog is never confirmed with a null
        /// Password.
        /// </summary>
        private readonly Button okButton = new Button { DialogResult = DialogResult.OK, Dock = DockStyle.Right, Enabled = false };

        public ProximityKeyForm(CustomTreeNode userNode)
        {
            this.userNode = userNode;
            Text = LocString.KeyToString("@+User_InfoID528");
            ClientSize = new System.Drawing.Size(320, 90);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            var readButton = new Button { Text = LocString.KeyToString("@+Считать ключ"), Dock = DockStyle.Left, Width = 120 };
            readButton.Click += (s, e) => ReadKey();
            okButton.Text = LocString.KeyToString("Common_OK");
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(readButton);
            buttons.Controls.Add(okButton);
            Controls.Add(keyLabel);
            Controls.Add(buttons);
            AcceptButton = okButton;
        }

        /// <summary>
        /// Считанный ключ (6 байт), null - ключ не считан
        /// </summary>
        public byte[] Password { get; private set; }

        /// <summary>
        /// Each click replaces Password. A result that is not a ProximityVector sets it back to
        /// null and disables OK again.
        /// </summary>
        private void ReadKey()
        {
            CustomTreeNode ksNode = ApplicationManager.Instance.GetDataController().GetSegmentControllerNode(this, userNode.SegmentGuid);
            var command = new Commands.GetProximity();
            command.SingleProcessCommand(ksNode.Guid, new BaseParams());
            var vector = command.GetResult() as Commands.ProximityVector;
            Password = vector == null ? null : vector.Key1;
            okButton.Enabled = Password != null;
            // BitConverter shows the bytes as dash-separated hex pairs, e.g. six bytes 1..6 give
            // "01-02-03-04-05-06".
            keyLabel.Text = Password == null
                ? LocString.KeyToString("@+Ключ не считан")
                : BitConverter.ToString(Password);
        }
    }
}
