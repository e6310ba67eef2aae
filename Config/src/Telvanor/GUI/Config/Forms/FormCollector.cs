/*
 * A tabbed window hosts property forms for the system, partitions, partition groups, relays and
 * hardware users. The constructor builds the controls and subscribes to tab changes and to the
 * data model's model-type-changing notice. That notice inserts or removes the partition-group tab,
 * and the m_PartitionGroupTabPage field being null marks the tab as absent. Layout is saved and
 * restored through ControlSerializer under a "DatabaseWindowEntry" element.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Telvanor.Configuration;
using Telvanor.GUI.Common.Forms.FormManager;
using Telvanor.GUI.Config.Controls.AllNodes;
using Telvanor.GUI.Config.Controls.HWUsersForm;
using Telvanor.GUI.Config.Controls.PartitionGroup;
using Telvanor.GUI.Config.Controls.PartitionsForm;
using Telvanor.GUI.Config.Controls.PropertiesForm;
using Telvanor.GUI.Config.Controls.RelaysForm;
using DataManager;
using Engine;
using Engine.Controls.Common;
using Localization;
using BuilderTypeEnum = Core.tree.TreeBuilders.BuilderTypeEnum;

namespace Telvanor.GUI.Config.Forms
{
  public class FormCollector : RegisteredForm, ISavableControl
  {
    readonly EventManager _eventManager;
    readonly IDataModel _dataModel;
    public static readonly Guid ID = new Guid("5a8d164f-ee55-405c-827c-0b795fb138d5");
    
    public FormCollector()
    {
      InitializeComponent();
      m_TabControl.SelectedIndexChanged += TabControl_OnSelectedIndexChanged;
      _eventManager = ApplicationManager.Instance.GetEventManager();
      _dataModel = ApplicationManager.Instance.GetDataModel();
      _dataModel.ModelTypeChangingItem += _dataModel_ModelTypeChanging;
    }

    void UpdateText()
    {
      m_PartitionsTabPage.Text = LocString.KeyToString(StringTable.Get(-625382573));
      m_HwUsersTabPage.Text = LocString.KeyToString("LocalizedString:3986eec2-f523-47b1-bac2-645f2b7f9f07");
      m_SystemTabPage.Text = LocString.KeyToString(StringTable.Get(-625382639));
      m_RelaysTabPage.Text = LocString.KeyToString("LocalizedString:8d583982-d02d-453a-9ace-5fc6e7e8721c");

      Text = LocString.KeyToString("LocalizedString:76af1868-c459-469d-832c-02c476f99cef");
      // The partition-group tab is found by its Name, which both creation paths set, and it is
      // absent after a node or relay view removed it.
      if (m_TabControl.TabPages["PartitionGroupsTabPage"] != null)
        m_TabControl.TabPages["PartitionGroupsTabPage"].Text = LocString.KeyToString("LocalizedString:8b84045a-a2c3-4f37-964c-cd9b8691cb41");
    }
    
    protected override void OnCreateControl()
    {
      base.OnCreateControl();
      // Replaces the designer's literal captions with localized ones once the control exists.
      UpdateText();
    }

    BuilderTypeEnum GetModelType()
    {
      return _dataModel.GetModelType();
    }

    TabPage CreatePartitionGroupTabPage()
    {
      // The same m_PartitionGroupPropertyForm instance is rehosted in every new page, and the
      // field is set here so the model-type handler can test whether the tab is present.
      m_PartitionGroupTabPage = new TabPage
      {
        Controls = {m_PartitionGroupPropertyForm},
        Location = new Point(4, 22),
        Name = "PartitionGroupsTabPage",
        Size = new Size(697, 416),
        TabIndex = 2,
        Text = LocString.KeyToString("LocalizedString:8b84045a-a2c3-4f37-964c-cd9b8691cb41"),
        UseVisualStyleBackColor = true
      };
      return m_PartitionGroupTabPage;
    }

    void _dataModel_ModelTypeChanging(BuilderTypeEnum newModelType)
    {
      switch (newModelType)
      {
        case BuilderTypeEnum.PartitionView:
        case BuilderTypeEnum.PartitionSubgroupsView:
        {
          // Because InitializeComponent already creates this page, the first switch to a partition
          // view adds nothing; only a page removed earlier is recreated.
          if (m_PartitionGroupTabPage != null)
            return;
          // Reading Handle forces the tab control's window handle to exist, since a WinForms
          // TabControl can ignore an insert made before its handle exists.
          var h = m_TabControl.Handle;
          // Index 2 puts the page after System and Partitions, the same place the designer gives
          // it.
          m_TabControl.TabPages.Insert(2, CreatePartitionGroupTabPage());
          break;
        }

        case BuilderTypeEnum.NodeView:
        case BuilderTypeEnum.RelayView:
        {
          if (m_PartitionGroupTabPage == null)
            return;
          m_TabControl.TabPages.Remove(m_PartitionGroupTabPage);
          // Clearing the field lets a later partition view recreate the page and keeps a second
          // removal from running.
          m_PartitionGroupTabPage = null;
          break;
        }
      }
    }
    
    void TabControl_OnSelectedIndexChanged(object sender, EventArgs e)
    {
      if (_eventManager.ConfigurationTabChangeEvent != null)
      {
        // Only a page whose first control is a CommonPropertyForm reports its view mode, and other
        // pages raise nothing.
        var form = m_TabControl.SelectedTab.Controls[0] as Common.TreeEnvironment.CommonPropertyForm;
        if (form != null)
          _eventManager.ConfigurationTabChangeEvent(form.GetViewMode());
      }
      // The configurator form is closed on every tab switch, whether or not the event was raised.
      FormManager.Instance.GetConfiguratorForm().CloseForm();
    }

    public override Guid GetFormID()
    {
      return ID;
    }

    public XmlNode SaveConfiguration(XmlDocument mainXmlDocument)
    {
      var form = mainXmlDocument.CreateNode(XmlNodeType.Element, "DatabaseWindowEntry", string.Empty);
      ControlSerializer.SaveControl(this, form, mainXmlDocument);

      return form;
    }

    public void LoadConfiguration(XmlNode xmlConfiguration)
    {
      // A missing configuration leaves the designer layout as it is.
      if (xmlConfiguration == null) return;

      ControlSerializer.LoadControl(this, xmlConfiguration);
    }
    
    protected override void Dispose(bool disposing)
    {
      if (disposing && m_Container != null)
        m_Container.Dispose();
      base.Dispose(disposing);
    }

    IContainer m_Container;
    TabControl m_TabControl;
    TabPage m_SystemTabPage;
    TabPage m_PartitionsTabPage;
    TabPage m_PartitionGroupTabPage;
    TabPage m_RelaysTabPage;
    TabPage m_HwUsersTabPage;
    TabPage m_AllNodesTabPage;
    SystemPropertyForm m_SystemPropertyForm;
    PartitionsPropertyForm m_PartitionsPropertyForm;
    PartitionGroupPropertyForm m_PartitionGroupPropertyForm;
    HWUserPropertyForm m_HWUserPropertyForm;
    RelayPropertyForm m_RelayPropertyForm;
    AllNodesForm m_AllNodesForm;

    /// <summary>
    /// Builds five pages in the order System, Partitions, Partition View, Relays and H/W Users, so
    /// their indices match the Insert at 2.
    /// </summary>
    void InitializeComponent()
    {
      m_TabControl = new TabControl();
      m_SystemTabPage = new TabPage();
      m_PartitionsTabPage = new TabPage();
      m_PartitionGroupTabPage = new TabPage();
      m_RelaysTabPage = new TabPage();
      m_HwUsersTabPage = new TabPage();
      m_SystemPropertyForm = new SystemPropertyForm();
      m_PartitionsPropertyForm = new PartitionsPropertyForm();
      m_PartitionGroupPropertyForm = new PartitionGroupPropertyForm();
      m_HWUserPropertyForm = new HWUserPropertyForm();
      m_RelayPropertyForm = new RelayPropertyForm();
      m_TabControl.SuspendLayout();
      m_SystemTabPage.SuspendLayout();
      m_PartitionsTabPage.SuspendLayout();
      SuspendLayout();
      m_TabControl.Controls.Add(m_SystemTabPage);
      m_TabControl.Controls.Add(m_PartitionsTabPage);
      m_TabControl.Controls.Add(m_PartitionGroupTabPage);
      m_TabControl.Controls.Add(m_RelaysTabPage);
      m_TabControl.Controls.Add(m_HwUsersTabPage);
      m_TabControl.Dock = DockStyle.Fill;
      m_TabControl.Location = new Point(0, 0);
      m_TabControl.Name = "m_TabControl";
      m_TabControl.SelectedIndex = 0;
      m_TabControl.Size = new Size(705, 442);
      m_TabControl.TabIndex = 1;
      m_SystemPropertyForm.Dock = DockStyle.Fill;
      m_SystemPropertyForm.Location = new Point(3, 3);
      m_SystemPropertyForm.Name = "m_SystemPropertyForm";
      m_SystemPropertyForm.Size = new Size(691, 410);
      m_SystemPropertyForm.TabIndex = 0;
      m_SystemTabPage.Controls.Add(m_SystemPropertyForm);
      m_SystemTabPage.Location = new Point(4, 22);
      m_SystemTabPage.Name = "m_SystemTabPage";
      m_SystemTabPage.Size = new Size(697, 416);
      m_SystemTabPage.TabIndex = 0;
      m_SystemTabPage.Text = "System";
      m_SystemTabPage.UseVisualStyleBackColor = true;
      m_PartitionsPropertyForm.Dock = DockStyle.Fill;
      m_PartitionsPropertyForm.Location = new Point(0, 0);
      m_PartitionsPropertyForm.Name = "m_PartitionsPropertyForm";
      m_PartitionsPropertyForm.Size = new Size(697, 416);
      m_PartitionsPropertyForm.TabIndex = 0;
      m_PartitionsTabPage.Controls.Add(m_PartitionsPropertyForm);
      m_PartitionsTabPage.Location = new Point(4, 22);
      m_PartitionsTabPage.Name = "m_PartitionsTabPage";
      m_PartitionsTabPage.Size = new Size(697, 416);
      m_PartitionsTabPage.TabIndex = 1;
      m_PartitionsTabPage.Text = "Partitions";
      m_PartitionsTabPage.UseVisualStyleBackColor = true;
      m_PartitionGroupPropertyForm.Dock = DockStyle.Fill;
      m_PartitionGroupPropertyForm.Location = new Point(0, 0);
      m_PartitionGroupPropertyForm.Name = "m_PartitionGroupPropertyForm";
      m_PartitionGroupPropertyForm.Size = new Size(697, 416);
      m_PartitionGroupPropertyForm.TabIndex = 0;
      m_PartitionGroupTabPage.Controls.Add(m_PartitionGroupPropertyForm);
      m_PartitionGroupTabPage.Location = new Point(4, 22);
      m_PartitionGroupTabPage.Name = "PartitionGroupsTabPage";
      m_PartitionGroupTabPage.Size = new Size(697, 416);
      m_PartitionGroupTabPage.TabIndex = 2;
      m_PartitionGroupTabPage.Text = "Partition View";
      m_PartitionGroupTabPage.UseVisualStyleBackColor = true;
      m_RelayPropertyForm.Dock = DockStyle.Fill;
      m_RelayPropertyForm.Location = new Point(0, 0);
      m_RelayPropertyForm.Name = "m_RelayPropertyForm";
      m_RelayPropertyForm.Size = new Size(697, 416);
      m_RelayPropertyForm.TabIndex = 0;
      m_RelaysTabPage.Controls.Add(m_RelayPropertyForm);
      m_RelaysTabPage.Location = new Point(4, 22);
      m_RelaysTabPage.Name = "m_RelaysTabPage";
      m_RelaysTabPage.Size = new Size(697, 416);
      m_RelaysTabPage.TabIndex = 3;
      m_RelaysTabPage.Text = "Relays";
      m_RelaysTabPage.UseVisualStyleBackColor = true;
      m_HWUserPropertyForm.Dock = DockStyle.Fill;
      m_HWUserPropertyForm.Location = new Point(0, 0);
      m_HWUserPropertyForm.Name = "hwUserPropertyForm";
      m_HWUserPropertyForm.Size = new Size(697, 416);
      m_HWUserPropertyForm.TabIndex = 0;
      m_HwUsersTabPage.Controls.Add(m_HWUserPropertyForm);
      m_HwUsersTabPage.Location = new Point(4, 22);
      m_HwUsersTabPage.Name = "m_HwUsersTabPage";
      m_HwUsersTabPage.Size = new Size(697, 416);
      m_HwUsersTabPage.TabIndex = 4;
      m_HwUsersTabPage.Text = "H/W Users";
      m_HwUsersTabPage.UseVisualStyleBackColor = true;
      AutoScaleDimensions = new SizeF(6f, 13f);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new Size(705, 442);
      Controls.Add(m_TabControl);
      Name = "DatabaseWindowEntry";
      Text = "Database";
      Icon = Common.Properties.Resources.master;
      CloseButtonVisible = false;
      m_TabControl.ResumeLayout(false);
      m_SystemTabPage.ResumeLayout(false);
      m_PartitionsTabPage.ResumeLayout(false);
      ResumeLayout(false);
    }
  }
}
