/*
 * Checks in a modal dialog whether the device answering at a given address is the one a tree node
 * expects, and reports the outcome through DialogResult. The result is OK on a match or when the
 * device has no domain address yet, Cancel when the device is unreachable, and Retry or Cancel
 * after a mismatch, as the user chooses with Yes or No. Showing the form starts a 100 ms one-shot
 * timer whose tick runs the whole check on the UI thread. The tick reads the device type, compares
 * it with the node's type, queries the domain address, checks key and index in CheckDeviceInfo,
 * then finishes in CheckDeviceDomain. Type_Name, Number, TypeCode, Level and Current_Addr are
 * filled during the tick and read by the later steps.
 */
using System;
using System.Windows.Forms;
using Core;
using Core.DeviceTypes;
using Core.tree;
using Localization;
using MessageBox = Core.MessageBox;

namespace Engine.Dialogs
{
    public class FoundDeviceDialog : Core.Form
    {
        /// <summary>
        /// Address under test: GetPID, the type read, QueryDomain, the ROM reads and the NID shown
        /// in the conflict message all use it.
        /// </summary>
        readonly IAddres new_addr;
        readonly IAdapter adapter;
        readonly DeviceCustomInfo device;
        readonly Core.DeviceTypes.System system;
        readonly System.Windows.Forms.Timer new_device_check_timer;
        /// <summary>
        /// System and segment numbers of the node's ancestors, compared in CheckDeviceDomain with
        /// the domain address the device reports.
        /// </summary>
        readonly int System_Addr;
        readonly int Segment_Addr;
        /// <summary>
        /// Domain address returned by QueryDomain; null ends the check as unavailable.
        /// </summary>
        IAddres Current_Addr;
        string Type_Name;
        /// <summary>
        /// Set from the second RAM byte read by CurrentDeviceName, where 255 makes the check offer
        /// a retry; it stays 0 when the type name comes from the node instead.
        /// </summary>
        int Number;
        /// <summary>
        /// Together with IsNetworkAdapter, picks which conflict message CheckDeviceDomain shows.
        /// </summary>
        readonly bool IsClearType;
        readonly bool IsNetworkAdapter;
        /// <summary>
        /// Expected address index of a multi-address device, matched against the index byte in its
        /// ROM; it stays 0 with the bool constructor.
        /// </summary>
        readonly int index;
        /// <summary>
        /// Low five and high three bits of the first RAM byte, used together as the key into the
        /// device descriptions.
        /// </summary>
        byte TypeCode = 0;
        byte Level = 0;

        private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        private Button buttonOK;
        private Button buttonCancel;
        private Button buttonRetry;
        private Label label2;
        private Panel panel2;
        private ProgressBar prb;
        private Label label1;

        /// <summary>
        /// Bool form: the caller says whether the node is a clear type, and index stays 0, so
        /// CheckDeviceInfo expects the primary address. currNode.System and currNode.Segment must
        /// be CustomTreeNode instances with Info, since both are cast and dereferenced here.
        /// </summary>
        public FoundDeviceDialog(CustomTreeNode currNode, IAddres addres, IAdapter adapter,bool clear)
        {
            InitializeComponent();
            System_Addr = ((CustomTreeNode)currNode.System).Info.Number;
            Segment_Addr = ((CustomTreeNode)currNode.Segment).Info.Number;
            new_addr = addres;
            this.adapter = adapter;
            IsClearType = clear;
            system = ((CustomTreeNode)currNode.System).Info as Core.DeviceTypes.System;
            device = currNode.Info as DeviceCustomInfo;
            if (device is NetworkAdapter)
            {
                IsNetworkAdapter = true;
            }
            label1.Text = LocString.KeyToString("FOUND_DEVICE_DIALOG_ACTION");
            panel1.Visible = false;
            panel2.Visible = true;
            // The timer is started only from the Shown handler, so the check begins after the form
            // is visible with the progress panel showing.
            new_device_check_timer = new System.Windows.Forms.Timer();
            new_device_check_timer.Interval = 100;
            new_device_check_timer.Tick += new EventHandler(new_device_Check);
        }

        /// <summary>
        /// Index form: a nonzero index marks the check as a clear type and is matched against the
        /// device's ROM index in CheckDeviceInfo; the rest of the setup is the same as in the bool
        /// form.
        /// </summary>
        public FoundDeviceDialog(CustomTreeNode currNode, IAddres addres, IAdapter adapter, int index)
        {
            InitializeComponent();
            System_Addr = ((CustomTreeNode)currNode.System).Info.Number;
            Segment_Addr = ((CustomTreeNode)currNode.Segment).Info.Number;
            new_addr = addres;
            this.adapter = adapter;
            IsClearType = !(index == 0);
            this.index = index;
            system = ((CustomTreeNode)currNode.System).Info as Core.DeviceTypes.System;
            device = currNode.Info as DeviceCustomInfo;
            if (device is NetworkAdapter)
            {
                IsNetworkAdapter = true;
            }
            label1.Text = LocString.KeyToString("FOUND_DEVICE_DIALOG_ACTION");
            panel1.Visible = false;
            panel2.Visible = true;
            new_device_check_timer = new System.Windows.Forms.Timer();
            new_device_check_timer.Interval = 100;
            new_device_check_timer.Tick += new EventHandler(new_device_Check);
        }

        private void new_device_CheckWorker()
        {
            Text = LocString.KeyToString("FOUND_DEVICE_DIALOG_TITLE");
            buttonRetry.Text = LocString.KeyToString("GLOBAL_BUTTON_REPEAT");
            buttonCancel.Text = LocString.KeyToString("GLOBAL_BUTTON_CANCEL");
            buttonOK.Text = LocString.KeyToString("GLOBAL_BUTTON_OK");
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Localized title and button texts are set once the handle exists; new_device_Shown
            // later replaces the title while the check runs.
            new_device_CheckWorker();
        }

        private void new_device_Check(Object obj, EventArgs e)
        {
            // Stopping first makes the tick one-shot, so later ticks cannot re-enter the modal
            // message boxes below.
            new_device_check_timer.Stop();
            byte[] pid = new_addr.GetPID();
            // A null PID, or a zero in bytes 1 to 3, means the type must be read from the device
            // itself; otherwise the node's own type name is used.
            if (pid == null || pid[1] == 0 || pid[2] == 0 || pid[3] == 0)
            {
                int count = 0;
                SynchroGetDeviceName sin = new SynchroGetDeviceName(CurrentDeviceName);
                // The read runs on a thread-pool thread through the delegate's BeginInvoke, while
                // this thread waits in 200 ms slices and steps the progress bar after each one.
                // The bar wraps at its Maximum: with Maximum 100, the 101st timeout shows 0 again.
                var result= sin.BeginInvoke(new_addr, null, null);
                while (!result.AsyncWaitHandle.WaitOne(200, true))
                {
                    prb.Value = count++ % prb.Maximum;
                }
                Type_Name = sin.EndInvoke(result);
            }
            else
            {
                Type_Name = device.TypeName;
            }
            // CurrentDeviceName gives null only for a null address or when both reads fail; an
            // unknown type gives a localized error text instead, which then fails the type test
            // below.
            if (Type_Name == null)
            {
                MessageBox.Show(LocString.KeyToString("FOUND_DEVICE_DIALOG_CURRENT_DEVICE_UNAVAILABLE"), LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_ERROR_HEADER"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                DialogResult = DialogResult.Cancel;
                Close();
                return;
            }
            // The user picks Retry with Yes or Cancel with No.
            if (Number == 255)
            {
                DialogResult res = MessageBox.Show(LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_ERROR_UNKNOWN"), LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_ERROR_HEADER"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (res == DialogResult.No)
                {
                    DialogResult = DialogResult.Cancel;
                    Close();
                    return;
                }
                else
                {
                    DialogResult = DialogResult.Retry;
                    Close();
                    return;
                }
            }
            // Substring test: the node's type name only has to contain the reported name, so a
            // reported name that is part of a longer node name passes.
            if (!device.TypeName.Contains(Type_Name))
            {
                string msg = String.Format(LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_ERROR_WRONG_TYPE"),
                             Type_Name, device.TypeName);
                if (MessageBox.Show(msg, LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_ERROR_HEADER"), MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    DialogResult = DialogResult.Cancel;
                    Close();
                    return;
                }
                else
                {
                    DialogResult = DialogResult.Retry;
                    Close();
                    return;
                }
            }
            // With the type accepted, the domain address the device holds now decides the outcome
            // in CheckDeviceDomain.
            Current_Addr = adapter.QueryDomain(new_addr, 0);
            if (Current_Addr == null)
            {
                MessageBox.Show(LocString.KeyToString("FOUND_DEVICE_DIALOG_CURRENT_DEVICE_UNAVAILABLE"), LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_ERROR_HEADER"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                DialogResult = DialogResult.Cancel;
                Close();
                return;
            }
            // CheckDeviceInfo closes the dialog itself whenever it returns false.
            if (!CheckDeviceInfo())
            {
                return;
            }
            CheckDeviceDomain();
        }

        /// <summary>
        /// Formats bytes as two-digit upper-case hex, each followed by a dash; Trim removes only
        /// whitespace, so {0x0A, 0xFF} gives "0A-FF-" with the last dash kept.
        /// </summary>
        private static string DumpData(byte[] data)
        {
            System.Text.StringBuilder res = new System.Text.StringBuilder();

            for (int i = 0; i < data.Length; i++)
            {
                string tmp = Convert.ToString(data[i], 16);
                if (tmp.Length == 1)
                {
                    tmp = "0" + tmp;
                }
                res.Append((tmp.ToUpper() + "-"));
            }
            return res.ToString().Trim();
        }

        private void new_device_Shown(Object obj, EventArgs e)
        {
            Text = LocString.KeyToString("FOUND_DEVICE_DIALOG_TITLE_CHECK_NEW_DEVICE");
            // The timer fires once after 100 ms, so the form can paint before the blocking check
            // runs.
            new_device_check_timer.Start();
        }

        /// <summary>
        /// Decides from the device's current domain address S.R.D. No address yet, or exactly the
        /// node's address, closes with OK. Any other address switches to the result panel, which
        /// describes the conflict and waits for a button.
        /// </summary>
        private void CheckDeviceDomain()
        {
            int S = Current_Addr.ShortDomenAddres;
            int R = Current_Addr.SegmentAddres;
            int D = Current_Addr.NodeAddres;
            // A zero node together with a zero system or a zero segment counts as not yet
            // addressed: 0.5.0 and 3.0.0 both close with OK.
            if ((S == 0 && D == 0) || (R == 0 && D == 0))
            {
                DialogResult = DialogResult.OK;
                Close();
                return;
            }
            if (S == System_Addr && R == Segment_Addr && D == device.Number)
            {
                DialogResult = DialogResult.OK;
                Close();
                return;
            }
            // These devices get the message variant with Retry enabled; for all others, Retry is
            // rebound to return Ignore.
            if (IsNetworkAdapter || IsClearType)
            {
                string msg1 = LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_INFO_ADDR_EXIST");
                // The inner message gets the type name, Number and the three address parts, and is
                // then placed into the outer message along with the NID as hex.
                string tmp1 = string.Format(msg1, Type_Name, Number, S, R, D);
                String msg = LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_INFO_OTHER_IND_EXIST");
                string tmp = string.Format(msg, DumpData(new_addr.GetNID()), tmp1);
                label2.Text = tmp;
                buttonRetry.Enabled = true;
            }
            else
            {
                String msg = LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_INFO_ADDR_EXIST");
                string tmp1 = string.Format(msg, Type_Name, Number, S, R, D);
                string tmp = String.Format(LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_INFO_OTHER_IND_EXIST2"),
                                           DumpData(new_addr.GetNID()), tmp1);
                label2.Text = tmp;
                buttonRetry.DialogResult = DialogResult.Ignore;
            }
            Text = LocString.KeyToString("FOUND_DEVICE_DIALOG_TITLE");
            panel1.Visible = true;
            panel2.Visible = false;
        }

        /// <summary>
        /// Runs on a thread-pool thread through SynchroGetDeviceName and reads two RAM bytes. The
        /// first try is made with the address's crypto key removed; a second try uses the saved key
        /// or, when there was none, the system's key.
        /// </summary>
        private string CurrentDeviceName(IAddres Addr)
        {
            if (Addr == null)
            {
                return null;
            }
            BaseMessage msg = null;
            byte[] cryptokey = null;
            if (Addr.GetCryptoKey() != null)
            {
                // The key is copied before being cleared, so the second try can restore it.
                cryptokey = new byte[Addr.GetCryptoKey().Length];
                Array.Copy(Addr.GetCryptoKey(), cryptokey, Addr.GetCryptoKey().Length);
                Addr.SetCryptoKey(null);
            }
            for (int i = 0; i < 2; i++)
            {
                // Second pass only: a restored key comes before the system key, and nothing is set
                // if the address already holds a key.
                if (i >= 1 && cryptokey != null && Addr.GetCryptoKey() == null)
                {
                    Addr.SetCryptoKey(cryptokey);
                }
                else
                    if (i >= 1 && system.CryptoKey != null && Addr.GetCryptoKey() == null)
                {
                    Addr.SetCryptoKey(system.CryptoKey);
                }
                msg = adapter.ReadRAM(Addr, 2, 0);
                if (msg != null && msg.Data != null)
                {
                    break;
                }
            }
            if (msg == null || msg.Data == null)
            {
                return null;
            }
            // For a first byte of 0xA3 (1010 0011), TypeCode is 0x03 and Level is 5.
            TypeCode = (byte)(msg.Data[0] & 0x1F);
            Level = (byte)((msg.Data[0] >> 5) & 7);
            DeviceDescription d = ApplicationManager.Instance.GetDevicesCollection().GetDeviceDescription(
                TypeCode, Level);
            if (d != null)
            {
                // Number is updated only when a description is found.
                Number = msg.Data[1];
                return d.Name;
            }
            else
            {
                // Returns the error text rather than null, so the caller goes on to the type
                // comparison.
                return LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_ERROR_DEVICES_COLLECTION");
            }
        }

        /// <summary>
        /// Only devices implementing IMultipleAddress are checked; all others pass. Nine ROM bytes
        /// at 0x100000 hold an 8-byte key followed by this address's index. Every failure closes
        /// the dialog here with Cancel or Retry and returns false.
        /// </summary>
        private Boolean CheckDeviceInfo()
        {
            IMultipleAddress cur_mdev = device as IMultipleAddress;
            if (cur_mdev == null)
            {
                return true;
            }
            BaseMessage msg = adapter.ReadROM(new_addr, 9, 0x100000);
            if (msg == null || msg.Data == null || msg.Data.Length != 9)
            {
                MessageBox.Show(LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_ERROR_DEVICE_UNAVAILABLE"), LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_ERROR_HEADER_ADDRESS"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                DialogResult = DialogResult.Cancel;
                Close();
                return false;
            }
            byte[] key_new = new byte[8];
            Array.Copy(msg.Data, key_new, 8);
            int index_new = msg.Data[8];
            if (index_new != index)
            {
                string message = String.Format(LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_ERROR_WRONG_INDEX"),
                                               index + 1,    index_new+1);
                if (MessageBox.Show(message, LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_ERROR_HEADER_ADDRESS"),
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    DialogResult = DialogResult.Cancel;
                    Close();
                    return false;
                }
                else
                {
                    DialogResult = DialogResult.Retry;
                    Close();
                    return false;
                }
            }

            // The primary address (index 0) supplies the key that the device's other addresses
            // must carry.
            if (index == 0)
            {
                cur_mdev.SetKey(key_new);
            }
            else
            {
                if (cur_mdev.GetKey() == null)
                {
                    // With no stored key, the key is fetched from the device's address 0, which
                    // must itself report index 0.
                    IAddres nullAddr = cur_mdev.GetAddres(0);
                    msg = adapter.ReadROM(nullAddr, 9, 0x100000);
                    if (msg == null || msg.Data == null || msg.Data.Length != 9)
                    {
                        MessageBox.Show(LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_ERROR_DEVICE_UNAVAILABLE"), LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_ERROR_HEADER_ADDRESS"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        DialogResult = DialogResult.Cancel;
                        Close();
                        return false;
                    }

                    byte[] key_init = new byte[8];
                    Array.Copy(msg.Data, key_init, 8);
                    int index_init = msg.Data[8];
                    if (index_init != 0)
                    {
                        string message = LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_ERROR_WRONG_TEST_INDEX");
                        MessageBox.Show(message, LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_ERROR_HEADER_ADDRESS"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        DialogResult = DialogResult.Cancel;
                        Close();
                        return false;
                    }
                    cur_mdev.SetKey(key_init);
                }
                // Byte-by-byte comparison; the first differing byte asks the user to choose Retry
                // or Cancel.
                for (int i = 0; i < 8; i++)
                {
                    if (cur_mdev.GetKey()[i] != key_new[i])
                    {
                        string message = LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_ERROR_WRONG_KEY");
                        if (MessageBox.Show(message, LocString.KeyToString("FOUND_DEVICE_DIALOG_MESSAGE_ERROR_HEADER_ADDRESS")
                                , MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                        {
                            DialogResult = DialogResult.Cancel;
                            Close();
                            return false;
                        }
                        else
                        {
                            DialogResult = DialogResult.Retry;
                            Close();
                            return false;
                        }

                    }
                }
            }
            return true;
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds two overlapping full-size panels: panel2 holds the text and progress bar shown
        /// during the check, and panel1 holds the result text and three buttons. The constructors
        /// choose which panel is visible at first.
        /// </summary>
        private void InitializeComponent()
        {
            panel1 = new Panel();
            buttonOK = new Button();
            buttonCancel = new Button();
            buttonRetry = new Button();
            label2 = new Label();
            panel2 = new Panel();
            label1 = new Label();
            prb = new ProgressBar();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            panel1.Controls.Add(buttonOK);
            panel1.Controls.Add(buttonCancel);
            panel1.Controls.Add(buttonRetry);
            panel1.Controls.Add(label2);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(436, 124);
            panel1.TabIndex = 4;
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonOK.DialogResult = DialogResult.Retry;
            buttonOK.Location = new System.Drawing.Point(12, 89);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(119, 23);
            buttonOK.TabIndex = 4;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(349, 89);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 23);
            buttonCancel.TabIndex = 3;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonRetry.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonRetry.DialogResult = DialogResult.OK;
            buttonRetry.Location = new System.Drawing.Point(268, 89);
            buttonRetry.Name = "buttonRetry";
            buttonRetry.Size = new System.Drawing.Size(75, 23);
            buttonRetry.TabIndex = 2;
            buttonRetry.Text = "Retry";
            buttonRetry.UseVisualStyleBackColor = true;
            label2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label2.Location = new System.Drawing.Point(13, 15);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(408, 71);
            label2.TabIndex = 1;
            label2.Text = "label2";
            panel2.Controls.Add(label1);
            panel2.Controls.Add(prb);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new System.Drawing.Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(436, 124);
            panel2.TabIndex = 6;
            label1.Location = new System.Drawing.Point(13, 9);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(404, 44);
            label1.TabIndex = 1;
            label1.Text = "label1";
            prb.Location = new System.Drawing.Point(12, 66);
            prb.Name = "prb";
            prb.Size = new System.Drawing.Size(405, 23);
            prb.TabIndex = 0;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(436, 124);
            Controls.Add(panel2);
            Controls.Add(panel1);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FoundDeviceDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Found device";
            Shown += new EventHandler(new_device_Shown);
            panel1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
