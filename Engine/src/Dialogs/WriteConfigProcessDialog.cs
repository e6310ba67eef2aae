/*
 * Writes raw bytes typed by the user into one device memory area through the adapter. The
 * constructor checks whether the node is its segment's adapter node. If so, the combo box is
 * reduced to a single entry and the adapter command mode is used with a preset address. Otherwise
 * the external ROM entry is preselected. Selecting a combo entry sets the current operation and
 * enables Write. The Write click parses the hex address and dispatches on that operation to the
 * matching adapter call, using the device address from the node's info.
 */
using System;
using System.Windows.Forms;
using Localization;
using Core.DeviceTypes;
using Core.tree;
using Core.Programmers;
using BaseAdapter.Controls;

namespace Engine.Dialogs
{
  public class WriteConfigProcessDialog : BaseOKCancelDialog
  {

    public WriteConfigProcessDialog(CustomTreeNode currNode, Core.IAdapter adapter)
    {
      this.InitializeComponent();
      // Write stays disabled until a memory area is chosen, and the combo change handler is the
      // only code that enables it.
      this.ForbideWriting();

      // OK is hidden because writes go through the Write button instead.
      this.btOK.Visible = false;

      this.currNode = currNode;
      this.adapter = adapter;


      Core.DeviceCustomInfo devInfo = currNode.Info as Core.DeviceCustomInfo;
      this.info = devInfo;
      Segment s = ((CustomTreeNode)currNode.Segment).Info as Segment;

      // Compares the node's Guid with the adapter node recorded in its segment. isAdapter is set
      // before SelectedIndex so that the change handler raised by that assignment takes the
      // adapter branch.
      if (currNode.Guid == s.GetAdapterNode())
      {
        this.isAdapter = true;
        this.combMemAddr.Items.Clear();
        this.combMemAddr.Items.AddRange(new object[] { "Begin Address" });
        this.combMemAddr.SelectedIndex = 0;
        this.currOperation = DataMapType.Adapter;
        this.bytesAddres.Text = "8001";
      }
      else
      {
        // Index 2 is ExtROM in the designer item order ROM, RAM, ExtROM, ExtRAM.
        this.combMemAddr.SelectedIndex = 2;
        this.currOperation = DataMapType.ExtROM;
      }
    }

    #region Protected Methods

    private void InitializeComponentStringsLoc()
    {
      this.btWrite.Text = LocString.KeyToString(LocKeys.Dialogs.WRITE_EEPROM_DIALOG_WRITE_BUTTON_TEXT);
      this.LabelExternalWrite.Text = LocString.KeyToString(LocKeys.Dialogs.WRITE_EEPROM_DIALOG_WRITE_BUTTON_LABEL);
      this.label1.Text = LocString.KeyToString(LocKeys.Dialogs.WRITE_EEPROM_DIALOG_ADDRESS_LABEL);
    }

    /// <summary>
    /// OnCreateControl
    /// </summary>
    protected override void OnCreateControl()
    {
      base.OnCreateControl();

      // Runs after the controls exist, so the localized texts replace the designer texts.
      this.InitializeComponentStringsLoc();
    }

    #endregion

    #region Methods

    private void btWrite_Click(object sender, EventArgs e)
    {
      byte[] writeData = this.bytesToWrite.GetAddres();
      int mem;
      // The address is read as hex, so 8001 becomes 0x8001 (32769). Text that does not parse ends
      // the click without writing anything.
      if (!Int32.TryParse(this.bytesAddres.Text, System.Globalization.NumberStyles.HexNumber, null, out mem))
      {
        return;
      }

      // Each memory area maps to its own adapter call, taking the device address from info and the
      // byte count from the data length. Adapter mode instead sends command 0x0200 with the data
      // and the address.
      switch (currOperation)
      {
        case DataMapType.IntROM:
          adapter.WriteROM(info.Addres, writeData, writeData.Length, mem);
          break;
        case DataMapType.ExtRAM:
          adapter.WriteExtRAM(info.Addres, writeData, writeData.Length, mem);
          break;
        case DataMapType.IntRAM:
          adapter.WriteRAM(info.Addres, writeData, writeData.Length, mem);
          break;
        case DataMapType.ExtROM:
          adapter.WriteExtROM(info.Addres, writeData, writeData.Length, mem);
          break;
        case DataMapType.Adapter:
          adapter.SetCommand(info.Addres, 0x0200, writeData, mem);
          break;
        default:
          break;
      }
    }

    private void CombMemAddr_SelectedIndexChanged(object sender, EventArgs e)
    {
      // In adapter mode only index 0 exists. Any other index leaves the operation and the button
      // state unchanged.
      if (this.isAdapter)
      {
        if (this.combMemAddr.SelectedIndex == 0)
        {

          this.currOperation = DataMapType.Adapter;
          this.AllowWriting();
        }

        return;
      }

      // Indices follow the designer item order. Index -1 (no selection) matches no case and
      // changes nothing.
      switch (this.combMemAddr.SelectedIndex)
      {
        case 0:
          this.currOperation = DataMapType.IntROM;
          this.AllowWriting();
          break;
        case 1:
          this.currOperation = DataMapType.IntRAM;
          this.AllowWriting();
          break;
        case 2:
          this.currOperation = DataMapType.ExtROM;
          this.AllowWriting();
          break;
        case 3:
          this.currOperation = DataMapType.ExtRAM;
          this.AllowWriting();
          break;
        default:
          break;
      }
    }

    private void AllowWriting()
    {
      this.btWrite.Enabled = true;
    }

    private void ForbideWriting()
    {
      this.btWrite.Enabled = false;
    }

    #endregion

    #region IDisposable Members

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (this.components != null)
        {
          this.components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.combMemAddr = new System.Windows.Forms.ComboBox();
      this.LabelExternalWrite = new System.Windows.Forms.Label();
      this.bytesAddres = new BaseAdapter.Controls.ByteAddresBox();
      this.label1 = new System.Windows.Forms.Label();
      this.bytesToWrite = new BaseAdapter.Controls.ByteAddresBox();
      this.btWrite = new System.Windows.Forms.Button();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // panel1
      // 
      this.panel1.Location = new System.Drawing.Point(0, 103);
      this.panel1.Size = new System.Drawing.Size(429, 38);
      // 
      // btCancel
      // 
      this.btCancel.Location = new System.Drawing.Point(342, 8);
      // 
      // btOK
      // 
      this.btOK.Location = new System.Drawing.Point(261, 8);
      // 
      // combMemAddr
      // 
      this.combMemAddr.FormattingEnabled = true;
      this.combMemAddr.Items.AddRange(new object[] {
            "ROM",
            "RAM",
            "ExtROM",
            "ExtRAM"});
      this.combMemAddr.Location = new System.Drawing.Point(108, 12);
      this.combMemAddr.Name = "combMemAddr";
      this.combMemAddr.Size = new System.Drawing.Size(133, 21);
      this.combMemAddr.TabIndex = 1;
      this.combMemAddr.SelectedIndexChanged += new System.EventHandler(this.CombMemAddr_SelectedIndexChanged);
      // 
      // LabelExternalWrite
      // 
      this.LabelExternalWrite.AutoSize = true;
      this.LabelExternalWrite.Location = new System.Drawing.Point(12, 20);
      this.LabelExternalWrite.Name = "LabelExternalWrite";
      this.LabelExternalWrite.Size = new System.Drawing.Size(90, 13);
      this.LabelExternalWrite.TabIndex = 2;
      this.LabelExternalWrite.Text = "LabelExternalWrite";
      // 
      // bytesAddres
      // 
      this.bytesAddres.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.bytesAddres.Location = new System.Drawing.Point(317, 12);
      this.bytesAddres.MaxLength = 4;
      this.bytesAddres.Name = "bytesAddres";
      this.bytesAddres.SettedAddres = false;
      this.bytesAddres.Size = new System.Drawing.Size(100, 20);
      this.bytesAddres.Split = false;
      this.bytesAddres.TabIndex = 3;
      this.bytesAddres.Text = "0000";
      this.bytesAddres.Valid = false;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(247, 20);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(64, 13);
      this.label1.TabIndex = 4;
      this.label1.Text = "AddressHex";
      // 
      // bytesToWrite
      // 
      this.bytesToWrite.Location = new System.Drawing.Point(12, 58);
      this.bytesToWrite.MaxLength = 16;
      this.bytesToWrite.Name = "bytesToWrite";
      this.bytesToWrite.SettedAddres = false;
      this.bytesToWrite.Size = new System.Drawing.Size(313, 20);
      this.bytesToWrite.Split = true;
      this.bytesToWrite.TabIndex = 5;
      this.bytesToWrite.Valid = false;
      // 
      // btWrite
      // 
      this.btWrite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btWrite.Location = new System.Drawing.Point(342, 56);
      this.btWrite.Name = "btWrite";
      this.btWrite.Size = new System.Drawing.Size(75, 23);
      this.btWrite.TabIndex = 6;
      this.btWrite.Text = "Write";
      this.btWrite.UseVisualStyleBackColor = true;
      this.btWrite.Click += new System.EventHandler(this.btWrite_Click);
      // 
      // WriteConfigProcessDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(429, 141);
      this.Controls.Add(this.combMemAddr);
      this.Controls.Add(this.bytesToWrite);
      this.Controls.Add(this.btWrite);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.bytesAddres);
      this.Controls.Add(this.LabelExternalWrite);
      this.Name = "WriteConfigProcessDialog";
      this.Text = "WriteConfigProcessDialog";
      this.Controls.SetChildIndex(this.LabelExternalWrite, 0);
      this.Controls.SetChildIndex(this.bytesAddres, 0);
      this.Controls.SetChildIndex(this.label1, 0);
      this.Controls.SetChildIndex(this.btWrite, 0);
      this.Controls.SetChildIndex(this.bytesToWrite, 0);
      this.Controls.SetChildIndex(this.combMemAddr, 0);
      this.Controls.SetChildIndex(this.panel1, 0);
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    #region Fields

    private DataMapType currOperation;

    private CustomTreeNode currNode;

    private Core.IAdapter adapter;

    private Core.DeviceCustomInfo info;

    private bool isAdapter = false;

    private System.ComponentModel.IContainer components = null;
    private ComboBox combMemAddr;
    private Label LabelExternalWrite;
    private ByteAddresBox bytesAddres;
    private Label label1;
    private ByteAddresBox bytesToWrite;
    private Button btWrite;

    #endregion
  }
}
