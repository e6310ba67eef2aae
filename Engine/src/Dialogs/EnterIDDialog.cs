/*
 * A WinForms dialog that takes a six-byte device ID (NID), either typed into tbData or pushed by
 * the adapter through the SetText callback, and resolves it through the adapter into a full
 * address exposed as Address and, when the device reports a domain, SnAddress. When tbData is
 * validated, the box is disabled and a 100 ms timer starts; its tick stops the timer and runs the
 * lookup. Three constructors wire the tick to PrepareTimer_Tick (PrepareFromID), and the
 * add-to-segment constructor wires it to GetAddressTimer_Tick (GetAddres). The lookup returns 0 to
 * let the user retry, -1 to cancel, 1 to enable OK and Test PID, or 2 to close at once with OK.
 * SetText is unregistered after each notification and registered again once a lookup ends, so the
 * dialog handles one pushed ID at a time.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Core;
using Core.DeviceTypes;
using Core.Logger;
using Core.tree;
using Localization;
using BaseAdapter.Controls;
using DeviceTypes = Core.DeviceTypes;

namespace Engine.Dialogs
{
  /// <summary>
  ///   Диалог ввода адреса устройства.
  /// </summary>
  public class EnterIDDialog : Core.Form
  {
    /// <summary>
    /// Adapter used for device lookups, domain queries and winking, and which calls SetText while
    /// that callback is registered.
    /// </summary>
    private readonly IAdapter _adapter;
    private ByteAddresBox _addressBox;
    /// <summary>
    /// NID and PID last received from SetText or adopted from a device reply; _pid is null until
    /// one of those sets it and is applied to every address the lookups build.
    /// </summary>
    private byte[] _nid;
    private byte[] _pid;
    /// <summary>
    /// Zero-based network index, used only when the device info implements IMultipleAddress; the
    /// label shows it as index + 1.
    /// </summary>
    private readonly int _networkIndex;
    /// <summary>
    /// Set only by GetAddres, and only when the domain query reports a nonzero domain length.
    /// </summary>
    private IAddres _snAddress;
    private IAddres _address;
    /// <summary>
    ///   Новый адрес.
    /// </summary>
    public IAddres Address { get { return _address; } }
    /// <summary>
    ///   Адрес устройства.
    /// </summary>
    public IAddres SnAddress { get { return _snAddress; } }
    private readonly DeviceCustomInfo _deviceInfo;
    private readonly IAddres _adapterAddress;
    private readonly DeviceTreeNode _deviceNode;
    private readonly Core.DeviceTypes.Segment _segment;
    private readonly Core.DeviceTypes.System _system;
    private readonly Timer _timer = new Timer();
    /// <summary>
    /// Set as the last step of each constructor, so a constructor that returns early leaves it
    /// false and OnShown closes the dialog.
    /// </summary>
    private readonly bool _initialized;
    private readonly Core.Logger.Logger _logger;
    /// <summary>
    /// Resolved at field initialisation, before any constructor body runs.
    /// </summary>
    private readonly DataController _dataController = ApplicationManager.Instance.GetDataController();
    private readonly BaseAdapterFactory _adapterFactory;

    private System.ComponentModel.IContainer components;
    private Label tLabel;
    private GroupBox gbFindDevice;
    private ProgressBar pbPID;
    private ByteAddresBox tbData;
    private Label strLabel;
    private Button btTestPid;
    private Button tOkButton;
    private Button btCancel;
    private Label lbIncorrectLayout;


    /// <summary>
    ///   Конструктор для добавления сегментов.
    /// </summary>
    /// <param name="adapter"> Адаптер. </param>
    public EnterIDDialog(IAdapter adapter)
    {
      InitializeComponent();

      this.tLabel.Text = string.Format(LocString.KeyToString("LNG_SET_DEVICE_ADDRESS"));
      this.Text = LocString.KeyToString("LNG_ENTER_ID");
      _adapterAddress = adapter.GetAddress();
      _adapterFactory = ApplicationManager.Instance.GetNetworkAdapter();
      _adapter = adapter;

      // Validation of the box is the single trigger for a lookup; the handler starts _timer rather
      // than querying the adapter directly.
      tbData.Validated += tbData_Validated;

      // Lets the adapter push an ID into tbData; SetText removes itself on the first call.
      adapter.SetDelegate(SetText);

      _timer.Interval = 100;
      _timer.Tick += PrepareTimer_Tick;

      // Both buttons stay disabled until a lookup returns 1.
      tOkButton.Enabled = false;
      btTestPid.Enabled = false;

      _initialized = true;
    }

    /// <summary>
    ///   Конструктор для определения адреса устройства, добавляемого в сегмент.
    /// </summary>
    /// <param name="segmentNode"> Сегмент. </param>
    /// <param name="adapter"> Адаптер. </param>
    /// <param name="node"> Устройство. </param>
    public EnterIDDialog(SegmentTreeNode segmentNode, IAdapter adapter, CustomTreeNode node)
    {
      InitializeComponent();

      if (node == null)
      {
        tLabel.Text = string.Format(LocString.KeyToString("LNG_SET_DEVICE_ADDRESS"));
      }
      else
      {
        tLabel.Text = string.Format(LocString.KeyToString("LNG_SET_ADDRESS_FOR"), node.Text);
      }

      _adapterAddress = adapter.GetAddress();
      _adapterFactory = ApplicationManager.Instance.GetNetworkAdapter();

      _segment = segmentNode.Info as DeviceTypes.Segment;
      _system = segmentNode.System.Info as DeviceTypes.System;

      // The new device node is added under a clone of segmentNode rather than under segmentNode
      // itself, and ParentGuid at 114 links it back to the real segment.
      var newNode = (segmentNode.Clone() as DeviceTreeNode).AddNode(string.Empty, Data.Get(1865626083));
      _deviceNode = newNode as DeviceTreeNode;
      _deviceInfo = _deviceNode.GetDeviceInfo();
      // The new device gets a fresh address from the factory before the user enters anything.
      _deviceInfo.Addres = _adapterFactory.CreateAddres(_deviceInfo);
      _deviceNode.ParentGuid = segmentNode.Guid;
      _logger = ApplicationManager.Instance.GetLogger();
      _logger.Info("Define address for new device.");

      _adapter = adapter;

      tbData.Validated += tbData_Validated;

      adapter.SetDelegate(SetText);

      _timer.Interval = 100;
      // Only this constructor uses GetAddressTimer_Tick, whose GetAddres reads _system, assigned
      // at 108, for the crypto settings.
      _timer.Tick += GetAddressTimer_Tick;

      btTestPid.Enabled = false;
      tOkButton.Enabled = false;

      _initialized = true;
    }

    /// <summary>
    ///   Конструктор для определения нового адреса устройства.
    /// </summary>
    /// <param name="currNode"> Устройство. </param>
    /// <param name="adapter"> Адаптер. </param>
    public EnterIDDialog(CustomTreeNode currNode, IAdapter adapter)
    {
      InitializeComponent();

      _logger = ApplicationManager.Instance.GetLogger();

      _adapterAddress = adapter.GetAddress();
      _deviceNode = currNode as DeviceTreeNode;
      _adapter = adapter;
      _segment = currNode.Segment.Info as DeviceTypes.Segment;
      _adapterFactory = ApplicationManager.Instance.GetNetworkAdapter();

      // Each failed check logs an error and returns before _initialized is set, so the dialog
      // closes as soon as it is shown.
      if (_deviceNode == null)
      {
        _logger.Error(LocString.KeyToString("LNG_DEVICE_NOT_FOUND"), true);
        return;
      }

      _logger.Info("Redefine address for '{0}'.", currNode.Text);

      // The device must sit directly under a SegmentTreeNode.
      if (_deviceNode.Parent == null || !(_deviceNode.Parent is SegmentTreeNode))
      {
        _logger.Error(LocString.KeyToString("LNG_WRONG_SEGMENT"), true);
        return;
      }

      if (_deviceNode.Info == null)
      {
        _logger.Error(LocString.KeyToString("LNG_WRONG_DEVICE"), true);
        return;
      }

      _deviceInfo = _deviceNode.Info as DeviceCustomInfo;

      this.tLabel.Text = string.Format(LocString.KeyToString("LNG_SET_ADDRESS_FOR"), currNode.Text);

      tbData.Validated += tbData_Validated;

      adapter.SetDelegate(SetText);

      _timer.Interval = 100;
      _timer.Tick += PrepareTimer_Tick;

      btTestPid.Enabled = false;
      tOkButton.Enabled = false;

      _initialized = true;
    }

    /// <summary>
    ///   Конструктор для определения адреса многосетевого устройства.
    /// </summary>
    /// <param name="currNode"> Устройство. </param>
    /// <param name="adapter"> Адаптер. </param>
    /// <param name="index"> Индекс сетии устройства. </param>
    public EnterIDDialog(CustomTreeNode currNode, IAdapter adapter, int index)
    {
      InitializeComponent();

      _logger = ApplicationManager.Instance.GetLogger();

      _adapterAddress = adapter.GetAddress();
      _deviceNode = currNode as DeviceTreeNode;
      _adapter = adapter;
      _networkIndex = index;
      _segment = currNode.Segment.Info as DeviceTypes.Segment;


      if (_deviceNode == null)
      {
        _logger.Error(LocString.KeyToString("LNG_DEVICE_NOT_FOUND"), true);
        return;
      }

      _logger.Info("Redefine address for '{0}'.", currNode.Text);

      if (_deviceNode.Parent == null || !(_deviceNode.Parent is SegmentTreeNode))
      {
        _logger.Error(LocString.KeyToString("LNG_WRONG_SEGMENT"), true);
        return;
      }

      if (_deviceNode.Info == null)
      {
        _logger.Error(LocString.KeyToString("LNG_WRONG_DEVICE"), true);
        return;
      }

      _deviceInfo = _deviceNode.Info as DeviceCustomInfo;

      // The index is shown one-based, so index 0 appears as network 1.
      this.tLabel.Text = string.Format(LocString.KeyToString("LNG_SET_ADDRESSS_FOR_INDEX"), currNode.Text, index + 1);

      tbData.Validated += tbData_Validated;

      adapter.SetDelegate(SetText);

      _adapterFactory = ApplicationManager.Instance.GetNetworkAdapter();

      _timer.Interval = 100;
      _timer.Tick += PrepareTimer_Tick;

      btTestPid.Enabled = false;
      tOkButton.Enabled = false;

      _initialized = true;
    }

    private void Localize()
    {
      strLabel.Text = LocString.KeyToString("LNG_OR_ENTER_DEVICE_ADDRESS");
      tOkButton.Text = LocString.KeyToString("LNG_OK");
      btTestPid.Text = LocString.KeyToString("LNG_IDENTIFY_ON_SITE");
      Text = LocString.KeyToString("LNG_FIND_DEVICE");
      btCancel.Text = LocString.KeyToString("LNG_CANCEL");
      gbFindDevice.Text = LocString.KeyToString("LNG_FIND_DEVICE");
      lbIncorrectLayout.Text = LocString.KeyToString("LNG_INCORRECT_LAYOUT");
    }
    /// <exclude />
    protected override void OnCreateControl()
    {
      // Localize runs when the control is created, after the constructor has set tLabel; it leaves
      // tLabel alone but replaces the title the first constructor set.
      base.OnCreateControl();

      Localize();
    }
    private void GetAddressTimer_Tick(object _, EventArgs e)
    {
      // Stopping first makes each validation produce exactly one lookup.
      _timer.Stop();

      var res = 0;
      try
      {
        // An exception leaves res at 0, so it is handled like a failed lookup and the user may
        // retry.
        res = GetAddres();
      }
      catch(Exception)
      {
        
      }

      // Re-enables the box that tbData_Validated disabled, whatever the outcome.
      _addressBox.Enabled = true;

      switch (res)
      {
        case 0:
          // GetAddres may have removed the callback, so it is registered again to accept a new
          // pushed ID.
          _adapter.SetDelegate(SetText);

          tOkButton.Enabled = false;
          btTestPid.Enabled = false;

          btCancel.Focus();
          break;
        // -1 means the user answered No to the unknown-device question, which closes the dialog.
        case -1:
          btCancel_Click(this, e);
          break;
        case 1:
          _adapter.SetDelegate(SetText);
          
          tOkButton.Enabled = true;
          btTestPid.Enabled = true;

          btTestPid.Focus();
          break;
      }
    }
    private void PrepareTimer_Tick(object _, EventArgs e)
    {
      _timer.Stop();

      var res = 0;

      try
      {
        res = PrepareFromID();
      }
      catch(Exception)
      {
      }

      _addressBox.Enabled = true;

      switch(res)
      {
          case 0:
          _adapter.SetDelegate(SetText);

          btTestPid.Enabled = false;
          tOkButton.Enabled = false;

          btCancel.Focus();
          break;
          case -1:
        btCancel_Click(this, e);
        break;
          case 1:
          _adapter.SetDelegate(SetText);
          
          btTestPid.Enabled = true;
          tOkButton.Enabled = true;
          btTestPid.Focus();
          break;
          // 2 means the address was flagged as set rather than entered by hand, and the dialog
          // accepts it without waiting for OK.
          case 2:
          this.DialogResult = DialogResult.OK;
          this.Close();
          break;
      }
    }
    private void tbData_Validated(object _, EventArgs e)
    {
      // The sender is kept as _addressBox; the lookups read the entered address from this field,
      // not from tbData.
      _addressBox = _ as ByteAddresBox;

      if(_addressBox == null)
      {
        Core.MessageBox.Show(LocString.KeyToString("LNG_SN_IS_INVALID"), LocString.KeyToString("LNG_ERROR"));
        return;
      }
      if(!_addressBox.Valid)
      {
        btTestPid.Enabled = false;
        tOkButton.Enabled = false;
        return;
      }

      // The box stays disabled while the timer-driven lookup runs, so the value cannot change
      // mid-query.
      _addressBox.Enabled = false;

      _timer.Start();
    }

    /// <summary>
    /// Установить текст.
    /// </summary>
    /// <param name="str"> Текст. </param>
    /// <param name="nid"> Текущий NID. </param>
    /// <param name="pid"> Текущий PID. </param>
    public void SetText(string str, byte[] nid, byte[] pid)
    {
      // The adapter may call from another thread, so the call is re-posted to the UI thread with
      // BeginInvoke and handled there.
      if (tbData.InvokeRequired)
      {
        var id = new FindDeviceDelegate(SetText);
        BeginInvoke(id, new object[] { str, nid, pid });
        return;
      }

      // Unregistered after the first notification, so later notifications cannot overwrite the
      // value being looked up.
      _adapter.DeleteDelegate(SetText);

      _nid = nid;
      _pid = pid;

      tbData.SetAddres(nid);
    }

    /// <summary>
    /// Получить адрес устройства.
    /// </summary>
    public int GetAddres()
    {
      // Returns 0 when no valid address has been entered yet.
      if(_addressBox == null || !_addressBox.Valid)
        return 0;

      _dataController.CheckNID(_deviceNode, _addressBox.GetAddres());
      var res = _adapterFactory.CreateAddres(_deviceInfo, _addressBox.GetAddres());
      // Uses the PID from SetText or from a previous successful lookup.
      res.SetPID(_pid);
      if (_system.IsCryptoEnable)
        res.SetCryptoKey(_system.CryptoKey);
      // Only when SettedAddres is false is the device asked for its NID and PID; otherwise the
      // built address is used as it is.
      if(!_addressBox.SettedAddres)
      {
        _adapter.DeleteDelegate(SetText);

        var resAddress = _adapter.GetNid(res);
        // No reply: a No answer returns -1 (cancel) and a Yes answer returns 0 (retry).
        if(resAddress == null)
        {
          var msg = string.Format(LocString.KeyToString("LNG_INCORRECT_DEVICE_ADDRESS_MSG"), _addressBox.Text);
          return Core.MessageBox.Show(msg, LocString.KeyToString("LNG_ASK_QUESTION_TEXT"),
                                          MessageBoxButtons.YesNo) == DialogResult.No ? -1 : 0;
        }

        var same = true;
        var nid = _addressBox.GetAddres();
        var resnid = resAddress.GetNID();
        // The device's NID and PID are adopted only if its NID matches all six entered bytes; for
        // example, entered 01 02 03 04 05 06 against a reply ending in 07 keeps the previous _pid.
        for (int i = 0; i < 6; ++i)
        {
          if(nid[i] != resnid[i])
          {
            same = false;
            break;
          }
        }

        if(same)
        {
          _nid = resAddress.GetNID();
          _pid = resAddress.GetPID();
          res.SetPID(_pid);
        }
      }

      // Resets the flag so the next validation counts as a hand-entered address.
      _addressBox.SettedAddres = false;
      // If the domain query fails, the adapter is moved to a free address and the query is retried
      // once; a second failure shows a crypto-specific or plain network message and returns 0.
      var query = _adapter.QueryDomain(res, 0);
      if(query == null)
      {
        AssignFreeAdapterAddress();

        query = _adapter.QueryDomain(res, 0);
        if(query == null)
        {
          if (res.IsCryptoEnable())
            Core.MessageBox.Show(string.Format(LocString.KeyToString("LNG_INCORRECT_NETWORK_CRYPT_MSG")), LocString.KeyToString("LNG_INCORRECT_NETWORK"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
          else
            Core.MessageBox.Show(string.Format(LocString.KeyToString("LNG_INCORRECT_NETWORK_MSG")), LocString.KeyToString("LNG_INCORRECT_NETWORK"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);

          return 0;
        }
      }

      // With domain length 0, _snAddress keeps its previous value.
      if(query.DomenLenght != 0)
        _snAddress = NormalizeDomain(query);

      _address = res;

      return 1;
    }

    /// <summary>
    /// Получить адрес многосетевого устройства.
    /// </summary>
    public int PrepareFromID()
    {
      if(_addressBox == null || !_addressBox.Valid)
        return 0;
      
      if(_dataController != null)
        _dataController.CheckNID(_deviceNode, _addressBox.GetAddres());

      // Captured before the flag is reset at 522, so the return value reflects how this address
      // was entered: 1 for typed, 2 for flagged as set.
      bool isEnter = _addressBox.SettedAddres == false;

      IAddres res;
      // Multi-network devices get the address for the network at _networkIndex.
      var multipleAddress = _deviceInfo as IMultipleAddress;
      if(multipleAddress != null)
        res = _adapterFactory.CreateAddres(_deviceInfo, _addressBox.GetAddres(), _networkIndex);
      else
        res = _adapterFactory.CreateAddres(_deviceInfo, _addressBox.GetAddres());

      res.SetPID(_pid);
      if(!_addressBox.SettedAddres)
      {
        _adapter.DeleteDelegate(SetText);

        var deviceAddress = _adapter.GetNid(res);
        // If the device does not answer, the query is repeated once with the crypto key cleared
        // before the user is asked.
        if(deviceAddress == null)
        {
          res.SetCryptoKey(null);
          deviceAddress = _adapter.GetNid(res);
          if(deviceAddress == null)
          {
            var msg = string.Format(LocString.KeyToString("LNG_INCORRECT_DEVICE_ADDRESS_MSG"), _addressBox.Text);
            if (Core.MessageBox.Show(msg, LocString.KeyToString("LNG_ASK_QUESTION_TEXT"),
                                          MessageBoxButtons.YesNo) == DialogResult.No)
              return -1;

            return 0;
          }

        }

        var same = true;
        var nid = _addressBox.GetAddres();
        var resnid = deviceAddress.GetNID();
        for (int i = 0; i < 6; ++i)
        {
          if (nid[i] != resnid[i])
          {
            same = false;
            break;
          }
        }

        if (same)
        {
          _nid = deviceAddress.GetNID();
          _pid = deviceAddress.GetPID();
          res.SetPID(_pid);
        }
      }

      _addressBox.SettedAddres = false;
      _address = res;

      return isEnter ? 1 : 2;
    }

    private IAddres NormalizeDomain(IAddres addr)
    {
      var domen = addr.DomenID;
      var len = addr.DomenLenght;
      var segment = addr.SegmentAddres;
      var node = addr.NodeAddres;
      // Node 0 is replaced by domain byte 1, length 1 and segment 0; for example, a length-3
      // domain with node 0 becomes length 1, while a nonzero node keeps the original values in the
      // new LonAddress.
      if(node == 0)
      {
        domen[0] = 1;
        len = 1;
        segment = 0;
      }

      return new LonAddress(domen, len, segment, node);
    }
    /// <exclude />
    public void btCancel_Click(object sender, EventArgs e)
    {
      // Also called for a -1 lookup result; the callback is removed before closing so the adapter
      // no longer calls into this form.
      _adapter.DeleteDelegate(SetText);
      Close();
    }
    /// <exclude />
    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      // Closes a dialog whose constructor returned early.
      if (_initialized == false)
        Close();
    }
    private void tOkButton_Click(object _, EventArgs e)
    {
      // The button's DialogResult closes the dialog with OK; this handler only removes the
      // callback.
      _adapter.DeleteDelegate(SetText);
    }
    private void btTestPid_Click(object _, EventArgs e)
    {
      btTestPid.Enabled = false;

      _adapter.DeleteDelegate(SetText);

      // Address is set whenever this button is enabled, because both lookups assign _address
      // before returning 1.
      _adapter.Wink(Address);

      // Blocks the UI thread for one second with the callback unregistered, then registers it
      // again.
      System.Threading.Thread.Sleep(1000);
      _adapter.SetDelegate(SetText);

      btTestPid.Enabled = true;
    }

    private bool AssignFreeAdapterAddress()
    {
      var addres = _adapter.GetAddress();
      // Returns false only when the adapter has no address; every other path returns true, even if
      // no node was assigned.
      if(addres == null)
        return false;

      // An adapter already in segment 0xFF is left unchanged.
      if(addres.SegmentAddres != 0xFF)
      {
        // Probes nodes 1 to 126 in segment 0xFF and assigns the first one where no device answers;
        // if all answer, the adapter address is not changed.
        for(byte i = 1; i < 127; ++i)
        {
          addres.SegmentAddres = 0xFF;
          addres.NodeAddres = i;

          var devAddr = _adapter.FindDevice(addres);
          if(devAddr == null)
          {
            _adapter.SetAddress(addres);
            break;
          }
        }
      }

      return true;
    }

    private void UpdateLayoutWarning(CultureInfo ci)
    {
      // The warning label is shown only for layout id 1049 and hidden for every other layout.
      if(ci.KeyboardLayoutId == 1049)
      {
        lbIncorrectLayout.Visible = true;
      }
      else
      {
        lbIncorrectLayout.Visible = false;
      }
    }
    private void EnterIDDialog_InputLanguageChanged(object _, InputLanguageChangedEventArgs e)
    {
      UpdateLayoutWarning(e.Culture);
    }
    private void EnterIDDialog_Shown(object _, EventArgs e)
    {
      // Checks the layout once when the dialog appears; later switches are handled by the
      // InputLanguageChanged handler.
      UpdateLayoutWarning(InputLanguage.CurrentInputLanguage.Culture);
    }

    /// <exclude />
    protected override void Dispose(bool disposing)
    {
      if(disposing && components != null)
        components.Dispose();

      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// tbData accepts up to six characters and starts invalid; tOkButton carries DialogResult.OK,
    /// and btCancel is the form's CancelButton, so Escape runs btCancel_Click.
    /// </summary>
    private void InitializeComponent()
    {
      this.tLabel = new Label();
      this.gbFindDevice = new GroupBox();
      this.lbIncorrectLayout = new Label();
      this.tOkButton = new Button();
      this.btTestPid = new Button();
      this.pbPID = new ProgressBar();
      this.tbData = new ByteAddresBox();
      this.strLabel = new Label();
      this.btCancel = new Button();
      this.gbFindDevice.SuspendLayout();
      this.SuspendLayout();
      this.tLabel.Anchor =  AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.tLabel.Location = new System.Drawing.Point( 9,  9);
      this.tLabel.Name = "tLabel";
      this.tLabel.Size = new System.Drawing.Size(381, 62);
      this.tLabel.TabIndex = 10;
      this.tLabel.Text = "tLabel";
      this.gbFindDevice.Anchor =  ( (AnchorStyles) ( ( ( AnchorStyles.Top | AnchorStyles.Bottom)
                  | AnchorStyles.Left)
                  | AnchorStyles.Right));
      this.gbFindDevice.Controls.Add(this.lbIncorrectLayout);
      this.gbFindDevice.Controls.Add(this.tOkButton);
      this.gbFindDevice.Controls.Add(this.btTestPid);
      this.gbFindDevice.Controls.Add(this.pbPID);
      this.gbFindDevice.Controls.Add(this.tbData);
      this.gbFindDevice.Controls.Add(this.strLabel);
      this.gbFindDevice.Location = new System.Drawing.Point( 9, 74);
      this.gbFindDevice.Name = "groupBox1";
      this.gbFindDevice.Size = new System.Drawing.Size(381, 95);
      this.gbFindDevice.TabIndex = 11;
      this.gbFindDevice.TabStop = false;
      this.gbFindDevice.Text = "Find device";
      this.lbIncorrectLayout.AutoSize = true;
      this.lbIncorrectLayout.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)( 204)));
      this.lbIncorrectLayout.ForeColor = System.Drawing.Color.Red;
      this.lbIncorrectLayout.Location = new System.Drawing.Point( 32, 73);
      this.lbIncorrectLayout.Name = "label3";
      this.lbIncorrectLayout.Size = new System.Drawing.Size(137, 13);
      this.lbIncorrectLayout.TabIndex = 12;
      this.lbIncorrectLayout.Text = "Incorrect keyboard layout!";
      this.lbIncorrectLayout.Visible = false;
      this.tOkButton.Anchor =  ( (AnchorStyles) ( (AnchorStyles.Top | AnchorStyles.Right)));
      this.tOkButton.DialogResult = DialogResult.OK;
      this.tOkButton.Location = new System.Drawing.Point(253, 48);
      this.tOkButton.Name = "tOkButton";
      this.tOkButton.Size = new System.Drawing.Size( 75, 23);
      this.tOkButton.TabIndex = 9;
      this.tOkButton.Text = "OK";
      this.tOkButton.UseVisualStyleBackColor = true;
      this.tOkButton.Click +=  tOkButton_Click;
      this.btTestPid.Anchor =  ( (AnchorStyles) ( (AnchorStyles.Top | AnchorStyles.Right)));
      this.btTestPid.Location = new System.Drawing.Point(172, 48);
      this.btTestPid.Name = "btTestPid";
      this.btTestPid.Size = new System.Drawing.Size( 75, 23);
      this.btTestPid.TabIndex = 8;
      this.btTestPid.Text = "Test PID";
      this.btTestPid.UseVisualStyleBackColor = true;
      this.btTestPid.Click +=  btTestPid_Click;
      this.pbPID.Anchor =  ( (AnchorStyles) ( ( (AnchorStyles.Top | AnchorStyles.Left)
                  | AnchorStyles.Right)));
      this.pbPID.Location = new System.Drawing.Point( 6, 19);
      this.pbPID.Name = "pbPID";
      this.pbPID.Size = new System.Drawing.Size(369, 23);
      this.pbPID.Style = ProgressBarStyle.Marquee;
      this.pbPID.TabIndex = 7;
      this.tbData.CausesValidation = false;
      this.tbData.Location = new System.Drawing.Point(42, 50);
      this.tbData.MaxLength = 6;
      this.tbData.Name = "tbData";
      this.tbData.SettedAddres = false;
      this.tbData.Size = new System.Drawing.Size(121, 20);
      this.tbData.Split = true;
      this.tbData.TabIndex = 6;
      this.tbData.Valid = false;
      this.strLabel.AutoSize = true;
      this.strLabel.Location = new System.Drawing.Point( 10, 53);
      this.strLabel.Name = "strLabel";
      this.strLabel.Size = new System.Drawing.Size(26, 13);
      this.strLabel.TabIndex = 3;
      this.strLabel.Text = "SN:";
      this.btCancel.Anchor =  ( (AnchorStyles) ( (AnchorStyles.Bottom | AnchorStyles.Right)));
      this.btCancel.DialogResult = DialogResult.Cancel;
      this.btCancel.Location = new System.Drawing.Point(315, 175);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size( 75, 23);
      this.btCancel.TabIndex = 1;
      this.btCancel.Text = "Cancel";
      this.btCancel.UseVisualStyleBackColor = true;
      this.btCancel.Click +=  btCancel_Click;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(402, 210);
      this.Controls.Add(this.btCancel);
      this.Controls.Add(this.gbFindDevice);
      this.Controls.Add(this.tLabel);
      this.FormBorderStyle = FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "WhoIsIt_Dialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterScreen;
      this.Text = "Enter ID";
      this.InputLanguageChanged +=  EnterIDDialog_InputLanguageChanged;
      this.Shown +=  EnterIDDialog_Shown;
      this.gbFindDevice.ResumeLayout(false);
      this.gbFindDevice.PerformLayout();
      this.ResumeLayout(false);
    }
    #endregion
  }
}
