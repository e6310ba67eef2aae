using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BaseAdapter.Controls;
using Core;
using Core.tree;
using Localization;

namespace Engine.Dialogs
{
    /// <summary>
    /// Ввод адресов (NID) устройств, адреса которых не инициализированы: по строке на устройство.
    /// После OK в addreses лежат новые адреса по Guid устройства.
    /// </summary>
    public class EnterNidsForm : BaseOKCancelDialog
    {
        /// <summary>
        /// Введённые адреса по Guid устройства
        /// </summary>
        public readonly Dictionary<Guid, IAddres> addreses = new Dictionary<Guid, IAddres>();

        private readonly List<DeviceTreeNode> devices;
        /// <summary>
        /// These entries are index-aligned with devices, one box per row.
        /// </summary>
        private readonly List<ByteAddresBox> boxes = new List<ByteAddresBox>();

        public EnterNidsForm(List<DeviceTreeNode> devices)
        {
            this.devices = devices;
            SuspendLayout();
            Label hint = new Label();
            hint.Location = new Point(12, 9);
            hint.Size = new Size(360, 30);
            hint.Text = LocString.KeyToString("EnterNidsForm.Hint");
            Panel list = new Panel();
            list.Location = new Point(12, 42);
            list.Size = new Size(360, 185);
            list.AutoScroll = true;
            int y = 3;
            foreach (DeviceTreeNode device in devices)
            {
                Label name = new Label();
                name.Location = new Point(3, y + 3);
                name.Size = new Size(180, 18);
                name.Text = device.Text;
                ByteAddresBox box = new ByteAddresBox();
                box.Location = new Point(190, y);
                box.Size = new Size(145, 20);
                box.MaxLength = 6;
                IAddres addres = device.GetDeviceInfo().Addres;
                // This pre-fills the device's current NID when it has one; otherwise the box
                // starts empty.
                if (addres != null && addres.GetNID() != null)
                    box.SetAddres(addres.GetNID());
                list.Controls.Add(name);
                list.Controls.Add(box);
                boxes.Add(box);
                // Rows are 26 px apart starting at y=3, so about 7 rows fit the 185 px panel
                // before it scrolls.
                y += 26;
            }
            Controls.Add(hint);
            Controls.Add(list);
            Text = LocString.KeyToString("EnterNidsForm.Caption");
            ResumeLayout(false);
        }

        public override void btOK_Click(object sender, EventArgs e)
        {
            DataController dc = ApplicationManager.Instance.GetDataController();
            BaseAdapterFactory nf = ApplicationManager.Instance.GetNetworkAdapter();
            Dictionary<Guid, IAddres> entered = new Dictionary<Guid, IAddres>();
            // Duplicates are checked only among NIDs entered in this dialog, compared by their
            // string form.
            HashSet<string> nids = new HashSet<string>();
            for (int i = 0; i < devices.Count; i++)
            {
                DeviceTreeNode device = devices[i];
                ByteAddresBox box = boxes[i];
                if (!box.Valid)
                {
                    Core.MessageBox.Show(string.Format(LocString.KeyToString("EnterNidsForm.InvalidNid"), device.Text),
                        LocString.KeyToString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    box.Focus();
                    return;
                }
                byte[] nid = box.GetAddres();
                // HashSet.Add returns false for a repeat, so the second device with the same NID
                // is the one reported.
                if (!nids.Add(Utils.Arrays.ArrayToString(nid)))
                {
                    Core.MessageBox.Show(string.Format(LocString.KeyToString("EnterNidsForm.SameNid"), device.Text),
                        LocString.KeyToString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    box.Focus();
                    return;
                }
                try
                {
                    // An exception from CheckNID rejects this NID and keeps the dialog open on its
                    // box.
                    dc.CheckNID(device, nid);
                }
                catch (Exception)
                {
                    box.Focus();
                    return;
                }
                IAddres addres = nf.CreateAddres(device.GetDeviceInfo(), nid);
                Core.DeviceTypes.System system = device.System.Info as Core.DeviceTypes.System;
                if (system != null && system.IsCryptoEnable)
                    addres.SetCryptoKey(system.CryptoKey);
                // Results are gathered first, and addreses is replaced only when every row passes,
                // so a rejected OK leaves its earlier contents intact.
                entered.Add(device.Guid, addres);
            }
            addreses.Clear();
            foreach (KeyValuePair<Guid, IAddres> pair in entered)
                addreses.Add(pair.Key, pair.Value);
            // The base handler runs only after all rows are valid and unique.
            base.btOK_Click(sender, e);
        }
    }
}
