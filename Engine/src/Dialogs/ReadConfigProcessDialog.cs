/*
 * Lets the user set up a configuration read from a device and save the result to a file. The
 * constructor picks the memory-map choices from whether the node is the segment's adapter node. It
 * also stores the device info and adapter. Start parses the settings and builds a `ConfigReader`
 * with `ChangeProgress` as its callback. It sizes the progress bar and runs the reader.
 * `ChangeProgress` drives the bar and, once the position passes the maximum, restores the buttons.
 * OK writes the reader's text to a file chosen by the user, and Cancel aborts the reader.
 */
using System;
using System.Windows.Forms;
using Core;
using Core.Programmers;
using System.IO;
using System.Globalization;
using tree = Core.tree;

namespace Engine.Dialogs
{
    /// <summary>
    /// Dialog with defalt configuration parameters for reading
    /// </summary>
    public class ReadConfigProcessDialog : BaseOKCancelDialog
    {
        #region Fields

        /// <summary>
        /// Created anew on every Start and null before the first one. OK and Cancel read it later,
        /// so it holds the last run's result.
        /// </summary>
        private ConfigReader configReader;

        private Core.Programmers.DataMapType dataMapType;

        /// <summary>
        /// Stays null if the constructor returns early, because the node is not a `DeviceTreeNode`
        /// or has no `DeviceCustomInfo`.
        /// </summary>
        private readonly DeviceCustomInfo deviceInfo;
        private readonly IAdapter deviceAdapter;

        /// <summary>
        /// Chooses which index-to-map table `cbxType_SelectedIndexChanged` uses. It must be set
        /// before `SelectedIndex` is assigned, because that assignment raises the handler.
        /// </summary>
        private bool isAdapterNode;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btStop;
        private System.Windows.Forms.Button btStart;
        private System.Windows.Forms.GroupBox gbStatus;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.ProgressBar pbStatus;
        private System.Windows.Forms.GroupBox gbSettings;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cbxType;
        private System.Windows.Forms.Label lblFunctionType;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown nudMaxFunctionIndex;
        private System.Windows.Forms.NumericUpDown nudCopyCount;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown nudExtraCharacters;
        private BaseAdapter.Controls.ByteAddresBox tbAddress;

        #endregion


        #region Constructors

        /// <summary>
        /// Construct with parameters
        /// </summary>
        /// <param name="currNode">Current node</param>
        /// <param name="adapter">Adapter</param>
        public ReadConfigProcessDialog(tree.CustomTreeNode currNode, IAdapter adapter)
            : base()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();

            // Init dialog
            Core.DeviceTypes.Segment segmentInfo = ((tree.CustomTreeNode)currNode.Segment).Info as Core.DeviceTypes.Segment;
            // The adapter node gets a single PLDM SPI choice in place of the four ROM/RAM entries
            // added by the designer.
            if (currNode.Guid == segmentInfo.GetAdapterNode())
            {
                isAdapterNode = true;

                cbxType.Items.Clear();
                cbxType.Items.AddRange(new object[] {
                "033F_engine_pldmSpi"});
                // Moving the index from -1 to 0 raises `cbxType_SelectedIndexChanged`. With
                // `isAdapterNode` already true, that handler sets `PldmSpi` and enables Start.
                cbxType.SelectedIndex = 0;
                dataMapType = DataMapType.PldmSpi;
                // Parsed as hex in `btStart_Click`, so "0420" becomes 1056. `nudMaxFunctionIndex`
                // becomes 128, replacing the designer default of 127.
                tbAddress.Text = "0420";
                nudMaxFunctionIndex.Value = 0x80;
            }
            else
            {
                // Raises the handler with `isAdapterNode` false, which maps index 0 to `IntROM`
                // and enables Start.
                cbxType.SelectedIndex = 0;
                dataMapType = DataMapType.IntROM;
            }
            
            btStop.Visible = false;
            btStart.Visible = true;
            
            #region Null requests

            // On any failed check below, OK and Cancel keep their base-class state, and the device
            // info or adapter stays null.
            tree.DeviceTreeNode segment = currNode as tree.DeviceTreeNode;
            if (segment == null)
            {
                return;
            }

            deviceInfo = segment.Info as DeviceCustomInfo;
            if (deviceInfo == null)
            {
                return;
            }

            if (adapter == null)
            {
                return;
            }
            deviceAdapter = adapter;

            #endregion

            // OK stays off until a read finishes or is stopped, so `btOK_Click` does not run with
            // no reader.
            btOK.Enabled = false;
            btCancel.Enabled = true;

        }  // Constructor

        #endregion


        #region Methods

        /// <summary>
        /// Replaces the designer's English captions with localized strings. It runs from
        /// `OnCreateControl`, after `InitializeComponent` has set the defaults.
        /// </summary>
        private void BindTexts()
        {
            lblFunctionType.Text = Localization.LocString.KeyToString("021D_engine_configFunsType");
            lblStatus.Text = Localization.LocString.KeyToString("0210_engine_working");
            btStart.Text = Localization.LocString.KeyToString("0212_engine_btnStart");
            label6.Text = Localization.LocString.KeyToString("021A_notepad_startAdress");
            label4.Text = Localization.LocString.KeyToString("021B_engine_extraChars");
            gbSettings.Text = Localization.LocString.KeyToString("0223_common_settings");
            gbStatus.Text = Localization.LocString.KeyToString("0224_common_status");
            btOK.Text = Localization.LocString.KeyToString("0215_engine_btOk");
            Text = Localization.LocString.KeyToString("021C_engine_conCfg_header");
            btStop.Text = Localization.LocString.KeyToString("0216_engine_btStop");
            label7.Text = Localization.LocString.KeyToString("021E_engine_globalDevicesAddress");
            label3.Text = Localization.LocString.KeyToString("021F_engine_funCnt");
        }

        /// <summary>
        /// Binds translateable texts with their string representation from a dictionary
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            BindTexts();
        }
        /// <summary>
        /// Change progress status
        /// </summary>
        /// <param name="pos">Position of progress</param>
        /// <param name="text">Text of progress</param>
        /// <param name="color">Color</param>
        /// <param name="description">Description</param>
        private void ChangeProgress(int pos, string text,
            int color, string description)
        {
            // The reader calls back from its own thread. `Invoke` re-enters this method on the UI
            // thread with the same arguments, then the worker-side call returns.
            if (pbStatus.InvokeRequired)
            {
                ChangeProgress cp = ChangeProgress;
                Invoke(cp, new object[] { pos, text, color, description });
                return;
            }
            // If work is finished
            if (pos > pbStatus.Maximum)
            {
                #region Work is finished

                // A position above `Maximum` means the run is done. With `Maximum` 200, a call
                // with 201 lands here and unlocks the settings, while a call with 200 only fills
                // the bar.
                btOK.Enabled = true;
                btStop.Visible = false;
                btStart.Visible = true;
                base.btCancel.Enabled = true;
                SetControlState();
                lblStatus.Text = text;

                #endregion
            }
            else
            {
                #region  Work in progress

                pbStatus.Value = pos;
                lblStatus.Text = text;

                #endregion
            }
        }

        public override void btOK_Click(object sender, EventArgs e)
        {
            // `FileMode.Create` overwrites an existing file. Cancelling the save dialog writes
            // nothing and leaves this dialog open, because `btOK.DialogResult` is None.
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = Localization.LocString.KeyToString("0226_engine_ini");

            DialogResult dRes = sfd.ShowDialog();

            if (dRes == DialogResult.OK)
            {
                using (FileStream fs = new FileStream(sfd.FileName, FileMode.Create))
                {
                    StreamWriter sw = new StreamWriter(fs);
                    sw.Write(configReader.ToString());
                    sw.Close();
                    fs.Close();
                }
            }
        }

        public override void btCancel_Click(object sender, EventArgs e)
        {
            // The reader is null if Start was never pressed. The settings are re-enabled after the
            // base handler runs.
            if (configReader != null)
            {
                configReader.Abort();
            }
            base.btCancel_Click(sender, e);
            SetControlState();
        }

        private void btStart_Click(object sender, EventArgs e)
        {
            int startAddr;
            // A non-hex address makes Start do nothing: the buttons and settings stay unchanged.
            if (!Int32.TryParse(tbAddress.Text, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out startAddr))
            {
                return;
            }
            btStop.Visible = true;
            btStart.Visible = false;
            btOK.Enabled = false;
            btCancel.Enabled = false;
            LockControls();

            configReader = new ConfigReader(deviceInfo, deviceAdapter, ChangeProgress);

            // The start address is shifted by extra characters times copy count. For example, 1056
            // + 2 × 16 = 1088.
            startAddr += (int)nudExtraCharacters.Value * (int)nudCopyCount.Value;
            pbStatus.Minimum = 0;
            // `Maximum` must be set before `Start`, because `ChangeProgress` compares each
            // position against it to detect completion.
            pbStatus.Maximum = configReader.GetMaximumOperations(dataMapType, startAddr,
                (int)nudMaxFunctionIndex.Value, (int)nudCopyCount.Value);
            pbStatus.Value = 0;
            configReader.Start();
        }

        private void btStop_Click(object sender, EventArgs e)
        {
            // OK is re-enabled so a partial result can be saved. The settings controls are not
            // unlocked here.
            configReader.Stop();
            btOK.Enabled = true;
            btStart.Visible = true;
            btStop.Visible = false;
            base.btCancel.Enabled = true;
        }

        private void cbxType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isAdapterNode)
            {
                // Only index 0 is valid for the adapter node. Any other index returns without
                // enabling Start.
                switch (cbxType.SelectedIndex)
                {
                    case 0:
                        dataMapType = DataMapType.PldmSpi;
                        break;
                    default:
                        return;
                }
            }
            else
            {
                // These indexes follow the designer's item order: ROM, Ext ROM, RAM, Ext RAM.
                switch (cbxType.SelectedIndex)
                {
                    case 0:
                        dataMapType = DataMapType.IntROM;
                        break;
                    case 1:
                        dataMapType = DataMapType.ExtROM;
                        break;
                    case 2:
                        dataMapType = DataMapType.IntRAM;
                        break;
                    case 3:
                        dataMapType = DataMapType.ExtRAM;
                        break;
                    default:
                        return;
                }
            }
            EnableOk();
        }

        /// <summary>
        /// Re-enables Start and disables OK when the map type changes, so a result from an earlier
        /// type cannot be saved under the new selection.
        /// </summary>
        private void EnableOk()
        {
            btStart.Enabled = true;
            btOK.Enabled = false;
        }

        private void ClearStatus()
        {
            btStop.Visible = false;
            btStart.Visible = true;
            btStart.Enabled = false;
            btOK.Enabled = false;
        }
        /// <summary>
        /// Change control status
        /// </summary>
        private void SetControlState()
        {
            SetControlState(true);
        }
        /// <summary>
        /// Disable settings controls
        /// </summary>
        private void LockControls()
        {
            SetControlState(false);
        }
        /// <summary>
        /// Change control status
        /// </summary>
        /// <param name="isEnabled">True if enabled</param>
        private void SetControlState(bool isEnabled)
        {
            cbxType.Enabled = isEnabled;
            tbAddress.Enabled = isEnabled;
            nudMaxFunctionIndex.Enabled = isEnabled;
            nudCopyCount.Enabled = isEnabled;
            nudExtraCharacters.Enabled = isEnabled;
        }
        
        #endregion

        #region IDisposable interface members

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// btStart and btStop share one location, and the code toggles their visibility. Copy count
        /// is limited to 1–256 with a default of 16. Max function index is limited to 1–100000 with
        /// a default of 127.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReadConfigProcessDialog));
            this.btStop = new System.Windows.Forms.Button();
            this.btStart = new System.Windows.Forms.Button();
            this.gbStatus = new System.Windows.Forms.GroupBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.pbStatus = new System.Windows.Forms.ProgressBar();
            this.gbSettings = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.nudExtraCharacters = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.nudCopyCount = new System.Windows.Forms.NumericUpDown();
            this.nudMaxFunctionIndex = new System.Windows.Forms.NumericUpDown();
            this.lblFunctionType = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.cbxType = new System.Windows.Forms.ComboBox();
            this.tbAddress = new BaseAdapter.Controls.ByteAddresBox();
            this.panel1.SuspendLayout();
            this.gbStatus.SuspendLayout();
            this.gbSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudExtraCharacters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCopyCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxFunctionIndex)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btStop);
            this.panel1.Controls.Add(this.btStart);
            this.panel1.Location = new System.Drawing.Point(0, 210);
            this.panel1.Size = new System.Drawing.Size(405, 38);
            this.panel1.Controls.SetChildIndex(this.btStart, 0);
            this.panel1.Controls.SetChildIndex(this.btOK, 0);
            this.panel1.Controls.SetChildIndex(this.btStop, 0);
            this.panel1.Controls.SetChildIndex(this.btCancel, 0);
            // 
            // btCancel
            // 
            this.btCancel.Location = new System.Drawing.Point(275, 8);
            // 
            // btOK
            // 
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btOK.Location = new System.Drawing.Point(152, 8);
            this.btOK.Text = "OK";
            // 
            // btStop
            // 
            this.btStop.Location = new System.Drawing.Point(33, 8);
            this.btStop.Name = "btStop";
            this.btStop.Size = new System.Drawing.Size(75, 23);
            this.btStop.TabIndex = 2;
            this.btStop.Text = "Stop";
            this.btStop.UseVisualStyleBackColor = true;
            this.btStop.Click += new System.EventHandler(this.btStop_Click);
            // 
            // btStart
            // 
            this.btStart.Location = new System.Drawing.Point(33, 8);
            this.btStart.Name = "btStart";
            this.btStart.Size = new System.Drawing.Size(75, 23);
            this.btStart.TabIndex = 3;
            this.btStart.Text = "Start";
            this.btStart.UseVisualStyleBackColor = true;
            this.btStart.Click += new System.EventHandler(this.btStart_Click);
            // 
            // gbStatus
            // 
            this.gbStatus.Controls.Add(this.lblStatus);
            this.gbStatus.Controls.Add(this.pbStatus);
            this.gbStatus.Location = new System.Drawing.Point(12, 12);
            this.gbStatus.Name = "gbStatus";
            this.gbStatus.Size = new System.Drawing.Size(381, 80);
            this.gbStatus.TabIndex = 4;
            this.gbStatus.TabStop = false;
            this.gbStatus.Text = "Status";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(8, 57);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(152, 13);
            this.lblStatus.TabIndex = 3;
            this.lblStatus.Text = "Ready";
            // 
            // pbStatus
            // 
            this.pbStatus.Location = new System.Drawing.Point(11, 19);
            this.pbStatus.Name = "pbStatus";
            this.pbStatus.Size = new System.Drawing.Size(364, 23);
            this.pbStatus.TabIndex = 2;
            // 
            // gbSettings
            // 
            this.gbSettings.Controls.Add(this.tbAddress);
            this.gbSettings.Controls.Add(this.label4);
            this.gbSettings.Controls.Add(this.nudExtraCharacters);
            this.gbSettings.Controls.Add(this.label3);
            this.gbSettings.Controls.Add(this.nudCopyCount);
            this.gbSettings.Controls.Add(this.nudMaxFunctionIndex);
            this.gbSettings.Controls.Add(this.lblFunctionType);
            this.gbSettings.Controls.Add(this.label7);
            this.gbSettings.Controls.Add(this.label6);
            this.gbSettings.Controls.Add(this.cbxType);
            this.gbSettings.Location = new System.Drawing.Point(12, 94);
            this.gbSettings.Name = "gbSettings";
            this.gbSettings.Size = new System.Drawing.Size(381, 113);
            this.gbSettings.TabIndex = 5;
            this.gbSettings.TabStop = false;
            this.gbSettings.Text = "Settings";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(196, 60);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(100, 13);
            this.label4.TabIndex = 15;
            this.label4.Text = "Extra characters:";
            // 
            // nudExtraCharacters
            // 
            this.nudExtraCharacters.Location = new System.Drawing.Point(302, 53);
            this.nudExtraCharacters.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.nudExtraCharacters.Name = "nudExtraCharacters";
            this.nudExtraCharacters.Size = new System.Drawing.Size(66, 20);
            this.nudExtraCharacters.TabIndex = 14;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(202, 92);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(84, 13);
            this.label3.TabIndex = 13;
            this.label3.Text = "Copy count:";
            // 
            // nudCopyCount
            // 
            this.nudCopyCount.Location = new System.Drawing.Point(302, 85);
            this.nudCopyCount.Maximum = new decimal(new int[] {
            256,
            0,
            0,
            0});
            this.nudCopyCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudCopyCount.Name = "nudCopyCount";
            this.nudCopyCount.Size = new System.Drawing.Size(66, 20);
            this.nudCopyCount.TabIndex = 12;
            this.nudCopyCount.Value = new decimal(new int[] {
            16,
            0,
            0,
            0});
            // 
            // nudMaxFunctionIndex
            // 
            this.nudMaxFunctionIndex.Location = new System.Drawing.Point(121, 85);
            this.nudMaxFunctionIndex.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.nudMaxFunctionIndex.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudMaxFunctionIndex.Name = "nudMaxFunctionIndex";
            this.nudMaxFunctionIndex.Size = new System.Drawing.Size(66, 20);
            this.nudMaxFunctionIndex.TabIndex = 11;
            this.nudMaxFunctionIndex.Value = new decimal(new int[] {
            127,
            0,
            0,
            0});
            // 
            // lblFunctionType
            // 
            this.lblFunctionType.AutoSize = true;
            this.lblFunctionType.Location = new System.Drawing.Point(17, 92);
            this.lblFunctionType.Name = "lblFunctionType";
            this.lblFunctionType.Size = new System.Drawing.Size(98, 13);
            this.lblFunctionType.TabIndex = 9;
            this.lblFunctionType.Text = "Function type:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(8, 60);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(107, 13);
            this.label7.TabIndex = 7;
            this.label7.Text = "Device address:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(8, 27);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(90, 13);
            this.label6.TabIndex = 5;
            this.label6.Text = "Start address:";
            // 
            // cbxType
            // 
            this.cbxType.FormattingEnabled = true;
            this.cbxType.Items.AddRange(new object[] {
            "ROM",
            "Ext ROM",
            "RAM",
            "Ext RAM"});
            this.cbxType.Location = new System.Drawing.Point(104, 19);
            this.cbxType.Name = "cbxType";
            this.cbxType.Size = new System.Drawing.Size(264, 21);
            this.cbxType.TabIndex = 4;
            this.cbxType.SelectedIndexChanged += new System.EventHandler(this.cbxType_SelectedIndexChanged);
            // 
            // tbAddress
            // 
            this.tbAddress.Location = new System.Drawing.Point(121, 53);
            this.tbAddress.MaxLength = 4;
            this.tbAddress.Name = "tbAddress";
            this.tbAddress.SettedAddres = false;
            this.tbAddress.Size = new System.Drawing.Size(66, 20);
            this.tbAddress.Split = false;
            this.tbAddress.TabIndex = 16;
            this.tbAddress.Text = "0000";
            this.tbAddress.Valid = false;
            // 
            // ReadConfigProcessDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(405, 248);
            this.Controls.Add(this.gbSettings);
            this.Controls.Add(this.gbStatus);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ReadConfigProcessDialog";
            this.Text = "Read configuration";
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.gbStatus, 0);
            this.Controls.SetChildIndex(this.gbSettings, 0);
            this.panel1.ResumeLayout(false);
            this.gbStatus.ResumeLayout(false);
            this.gbStatus.PerformLayout();
            this.gbSettings.ResumeLayout(false);
            this.gbSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudExtraCharacters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCopyCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxFunctionIndex)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

    }
}
