using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Core;
using Localization;

namespace Engine.Controls
{
    /// <summary>
    /// Выбор адаптера (порта) этого компьютера, через который опрашивается сегмент.
    /// После OK: AdapterName - имя порта, AdapterType - его тип (протокол).
    /// </summary>
    public class SystemAddresFormLocal : Core.Form
    {
        protected ListView listDevices;
        protected Button btOK;
        protected Button btCancel;
        private string adapterName;
        private string adapterType;

        public SystemAddresFormLocal(string adapterName)
        {
            // null becomes empty, so AdapterName is never null; AdapterType stays empty until OK.
            this.adapterName = adapterName ?? string.Empty;
            adapterType = string.Empty;
            listDevices = new ListView();
            btOK = new Button();
            btCancel = new Button();
            SuspendLayout();
            listDevices.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listDevices.Location = new Point(12, 12);
            listDevices.Size = new Size(360, 180);
            listDevices.View = View.Details;
            listDevices.FullRowSelect = true;
            listDevices.HideSelection = false;
            listDevices.MultiSelect = false;
            listDevices.Columns.Add(LocString.KeyToString("SystemAddresForm.Adapter"), 170);
            listDevices.Columns.Add(LocString.KeyToString("SystemAddresForm.Type"), 170);
            // OK is enabled only while a row is selected.
            listDevices.SelectedIndexChanged += (sender, e) => btOK.Enabled = listDevices.SelectedItems.Count > 0;
            // A double click accepts like OK, but only with a selection.
            listDevices.DoubleClick += (sender, e) => { if (listDevices.SelectedItems.Count > 0) btOK_Click(sender, e); };
            btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btOK.Location = new Point(216, 238);
            btOK.Size = new Size(75, 23);
            btOK.Text = "OK";
            btOK.Enabled = false;
            btOK.Click += btOK_Click;
            btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btCancel.Location = new Point(297, 238);
            btCancel.Size = new Size(75, 23);
            btCancel.Text = LocString.KeyToString("Cancel");
            // Cancel closes without touching AdapterName or AdapterType.
            btCancel.DialogResult = DialogResult.Cancel;
            ClientSize = new Size(384, 273);
            Controls.Add(listDevices);
            Controls.Add(btOK);
            Controls.Add(btCancel);
            AcceptButton = btOK;
            CancelButton = btCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = LocString.KeyToString("SystemAddresForm.Caption");
            ResumeLayout(false);
        }

        /// <summary>
        /// Имя выбранного адаптера
        /// </summary>
        public string AdapterName
        {
            get { return adapterName; }
        }

        /// <summary>
        /// Тип выбранного адаптера
        /// </summary>
        public string AdapterType
        {
            get { return adapterType; }
        }

        /// <summary>
        /// The list is filled on load, not in the constructor, so a derived form's fields (such as
        /// its address box) exist before its GetDeviceList override runs.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            FillDevices();
        }

        /// <summary>
        /// Адаптеры, из которых выбирают: имя - тип
        /// </summary>
        protected virtual Dictionary<string, string> GetDeviceList()
        {
            BaseAdapterFactory factory = ApplicationManager.Instance.GetNetworkAdapter();
            // Without a network adapter factory the list is empty rather than an error.
            if (factory == null)
                return new Dictionary<string, string>();
            return factory.GetDeviceList(BaseAdapterFactory.Local, Guid.Empty);
        }

        /// <summary>
        /// Заполнить список адаптеров, выделив текущий
        /// </summary>
        protected void FillDevices()
        {
            // A failed or null device list leaves the list empty; failures are logged and shown.
            // The adapter that matches the current name is preselected.
            listDevices.Items.Clear();
            Dictionary<string, string> devices;
            try
            {
                devices = GetDeviceList() ?? new Dictionary<string, string>();
            }
            catch (Exception ex)
            {
                ApplicationManager.Instance.GetLogger().Error("Cannot get adapter list", ex);
                Core.MessageBox.Show(ex.Message, LocString.KeyToString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                devices = new Dictionary<string, string>();
            }
            foreach (KeyValuePair<string, string> device in devices)
            {
                ListViewItem item = new ListViewItem(new[] { device.Key, device.Value });
                item.Tag = device;
                listDevices.Items.Add(item);
                if (device.Key == adapterName)
                    item.Selected = true;
            }
            // Set explicitly, since after a reload with no matching name nothing is selected.
            btOK.Enabled = listDevices.SelectedItems.Count > 0;
        }

        /// <summary>
        /// The name and type change only here. Tag holds the pair that FillDevices stored.
        /// </summary>
        protected virtual void btOK_Click(object sender, EventArgs e)
        {
            if (listDevices.SelectedItems.Count == 0)
                return;
            KeyValuePair<string, string> device = (KeyValuePair<string, string>)listDevices.SelectedItems[0].Tag;
            adapterName = device.Key;
            adapterType = device.Value;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
