/*
 * Runs a segment configuration read behind a progress dialog, using a SegmentConfigSynchronizer
 * built from the segment node, adapter, adapter node and import flag, with ChangeProgress as its
 * progress callback. For the configurator application type, the read runs during construction
 * through ThreadProc. Otherwise it starts with Start when the dialog is first shown. On any
 * exception either path stops the synchronizer and acts as if Cancel were clicked, while OK starts
 * disabled and forwards its clicks to the base OK handling.
 */
using Core.DeviceTypes;
using Core.tree;
using Localization;

namespace Engine.Dialogs
{
  public class SynchronizeSegmentProgressDialog : BaseProgressDialog
  {

    #region Fields

    protected readonly SegmentTreeNode segmentNode;

    protected readonly Core.IAdapter adapter;

    private CustomTreeNode adapterNode;

    private bool wasImported;

    private System.ComponentModel.IContainer components;

    #endregion

    #region Constructors

    public SynchronizeSegmentProgressDialog(
      CustomTreeNode currNode,
      Core.IAdapter adapter,
      CustomTreeNode adapterNode,
      bool wasImported)
      : base(
        LocString.KeyToString(LocKeys.Main.MESSAGE_READ_SYNC_DATA))
    {
      // With a null node or adapter the constructor returns before the logger is fetched and
      // before InitializeComponent runs, so no Shown handler is attached and no read is started.
      if (currNode == null || adapter == null)
      {
        return;
      }

      this.log = ApplicationManager.Instance.GetLogger();
      this.log.Info("SynchronizeSegmentProgressDialog read {0} node", currNode.Text);
      InitializeComponent();

      // The as-cast yields null when the node is not a SegmentTreeNode, and that value is passed
      // to the synchronizer unchanged.
      this.segmentNode = currNode as SegmentTreeNode;
      this.adapter = adapter;
      this.adapterNode = adapterNode;
      this.wasImported = wasImported;

      this.btOK.Enabled = false;
      this.btCancel.Enabled = true;

      // For this application type the read runs inside the constructor, before the dialog is
      // shown. The Shown handler checks the same condition, so the read happens only once.
      if (ApplicationManager.Instance.ApplicationType == Core.Common.ApplicationType.WELSAVANConfigurator)
      {
        DebugRead();
      }
    }

    #endregion

    #region Protected methods

    protected virtual void BuildSegmentProgressDialog_Shown(object sender, System.EventArgs e)
    {
      if (ApplicationManager.Instance.ApplicationType != Core.Common.ApplicationType.WELSAVANConfigurator)
      {
        this.ReadingProcess();
      }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// If building or starting the synchronizer throws, any synchronizer already created is stopped
    /// and the dialog closes through the Cancel handler.
    /// </summary>
    private void ReadingProcess()
    {
      try
      {
        this.log.Info("ReadingProcess");

        this.thread = new SegmentConfigSynchronizer(
          this.segmentNode,
          this.adapter,
          this.adapterNode,
          new ChangeProgress(this.ChangeProgress),
          this.wasImported);

        this.thread.Start();
      }
      catch (System.Exception)
      {
        if (this.thread != null)
          this.thread.Stop();

        btCancel_Click(null, null);
      }
    }


    private void DebugRead()
    {
      try
      {
        this.log.Info("ReadingProcess");

        this.thread = new SegmentConfigSynchronizer(
          this.segmentNode,
          this.adapter,
          this.adapterNode,
          new ChangeProgress(this.ChangeProgress),
          this.wasImported);
        // Unlike ReadingProcess, this calls ThreadProc directly, so the whole read runs on the
        // calling thread and the constructor does not return until it finishes or throws.
        this.thread.ThreadProc();

      }
      catch (System.Exception)
      {
        if (this.thread != null)
          this.thread.Stop();

        btCancel_Click(null, null);
      }
    }

    #endregion

    #region IDisposable

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">
    /// True if managed resources should be
    /// disposed; otherwise, false.
    /// </param>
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

    #region Monitors

    private void GenHandler(object sender, System.EventArgs e)
    {
      base.btOK_Click(sender, e);
    }

    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.btOK.Click += new System.EventHandler(this.GenHandler);
      this.Shown += new System.EventHandler(this.BuildSegmentProgressDialog_Shown);

    }

    #endregion

  }
}
