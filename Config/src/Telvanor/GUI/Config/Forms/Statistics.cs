/*
 * Shows a two-column statistics tree for the configuration tab chosen by the event manager, and
 * rebuilds it whenever the data model, the form layout, the tab or, in desktop mode, hardware and
 * license events report a change. Every trigger ends in RefreshStatistics. That method asks the
 * shared statistic element factory for the current tab's element, hands it the license fields and
 * copies the nodes it returns into the tree model. Data events raised off the UI thread are
 * marshalled back through the refresh delegate. RegisterForm must run before any refresh, since
 * the refresh reads the form manager it stores.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Telvanor.Configuration;
using Telvanor.GUI.Common.Forms.FormManager;
using Telvanor.GUI.Config.Controls.Statist;
using Core;
using Core.Common;
using Core.Events;
using Core.Logger;
using Core.Licenses;
using DataManager;
using DataManager.Events;
using Engine;
using Localization;
using FormLayout = Telvanor.GUI.Common.Forms.FormLayout;

namespace Telvanor.GUI.Config.Forms
{
	public sealed partial class Statistics : RegisteredForm
	{
		/// <summary>
		/// Identifies this form to the form manager; RefreshStatistics uses it to look up, show and
		/// dock the form.
		/// </summary>
		public static readonly Guid ID = new Guid("a6c12eb7-8047-461d-9631-adeb063b0e88");

		private readonly IDataModel dataModel;

		private readonly EventManager eventManager;

		/// <summary>
		/// Set only by RegisterForm and null until then, while RefreshStatistics dereferences it on
		/// every rebuild.
		/// </summary>
		private FormManager formManager;

		/// <summary>
		/// Tab number passed to the statistic element factory; it is 1 until the first tab-change
		/// event replaces it.
		/// </summary>
		private int currentTab = 1;

		/// <summary>
		/// Wraps RefreshStatistics so that OnDataChanged can pass it to Control.Invoke when an
		/// event arrives on a worker thread.
		/// </summary>
		private readonly RefreshHandler refreshHandler;

		/// <summary>
		/// Backing model of the tree view; it is emptied and refilled on each refresh.
		/// </summary>
		private readonly TreeModel treeModel = new TreeModel();

		/// <summary>
		/// Created only in desktop mode and null otherwise.
		/// </summary>
		private readonly HardwareEventSweeper eventSweeper;

		/// <summary>
		/// Copied to the statistic element before each recalculation; it is true only in desktop
		/// mode, even when reading the license state failed.
		/// </summary>
		private bool needLicenseData;

		/// <summary>
		/// Last license state read; each hardware event replaces it, and it keeps its default if
		/// the first read throws.
		/// </summary>
		private CurrentLicenseState licenseState;

		private IContainer components;

		private TreeViewAdv treeView;

		private TreeColumn descriptionColumn;

		private TreeColumn valueColumn;

		private NodeTextBox descriptionTextBox;

		private NodeTextBox valueTextBox;

		public Statistics()
		{
			eventManager = ApplicationManager.Instance.GetEventManager();
			base.ShowInMenu = false;
			((System.Windows.Forms.Form) this).ShowInTaskbar = false;
			base.IsHidden = true;
			InitializeComponent();
			GetTreeView().Model = treeModel;
			dataModel = ApplicationManager.Instance.GetDataModel();
			// Each of these data model events leads to a refresh, but NodeChange goes through its
			// own handler, which refreshes directly without marshalling to the UI thread.
			dataModel.AfterNodeDelete += new EventHandler<DataNodesDeleteEvent>(OnDataChanged);
			dataModel.Destroy += new EventHandler(OnDataModelDestroy);
			dataModel.NodeEdit += new EventHandler<DataEvent>(OnDataChanged);
			dataModel.NodeAdd += new EventHandler<DataNodesAddEvent>(OnDataChanged);
			dataModel.NodeLinksChanged += new EventHandler<DataEvent>(OnDataChanged);
			dataModel.NodeChange += new EventHandler<DataNodeChangeEvent>(OnNodeChange);
			// узлы добавляются и удаляются в транзакции, когда модель не в покое: статистика пересчитывается, когда она вернулась в покой
			dataModel.DataModelStatusChanged += new EventHandler<ModelStatus>(OnDataChanged);
			// Hardware and license tracking exists only in desktop mode, and the sweeper uses this
			// form as its synchronisation control.
			if (ApplicationManager.Instance.ApplicationType == ApplicationType.Desktop)
			{
				eventSweeper = new HardwareEventSweeper(this);
				eventSweeper.RegisterInHWEventManager(ApplicationManager.Instance.GetHardwareEventManager());
				eventSweeper.AddHardwareEventHandler(new EventHandler<HardwareEventArgs>(OnHardwareEvent));
				// If the license query fails, the error is logged and the form still opens with
				// the state left at its default.
				try
				{
					licenseState = ApplicationManager.Instance.LicenseManager.GetLicenseState();
				}
				catch (System.Exception argument)
				{
					LoggerSingleton.Instance.Logger.Error("Unhandled exception:", argument);
				}
				needLicenseData = true;
			}
			refreshHandler += new RefreshHandler(RefreshStatistics);
			descriptionTextBox.DrawText += new EventHandler<DrawEventArgs>(OnDrawText);
			valueTextBox.DrawText += new EventHandler<DrawEventArgs>(OnDrawText);
			eventManager.ConfigurationTabChangeEvent += new EventManager.TabChange(OnTabChange);
		}

		private TreeViewAdv GetTreeView()
		{
			return treeView;
		}

		private void Localize()
		{
			((System.Windows.Forms.Control) this).Text = LocString.KeyToString("FORM_TITLE_STATISTICS");
			valueColumn.Header = LocString.KeyToString("STATISTICS_COLUMN_VALUE");
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			Localize();
		}

		/// <summary>
		/// Reloads the license state before rebuilding so that the element sees the current
		/// license; an exception from either step is logged rather than passed back to the event
		/// dispatch.
		/// </summary>
		private void OnHardwareEvent(object sender, HardwareEventArgs e) {
			System.Exception error = null;
			try
			{
				CurrentLicenseState state = ApplicationManager.Instance.LicenseManager.GetLicenseState();
				licenseState = state;
				RefreshStatistics();
				return;
			}
			catch (System.Exception ex)
			{
				error = ex;
			}
			LoggerSingleton.Instance.Logger.Error("Help: event processed with error", error);
		}
		
		/// <summary>
		/// Draws group nodes in bold, keeping the tree's font family and the size already set for
		/// the cell; the group's colour is applied only when NeedColor is set, and other node kinds
		/// draw unchanged.
		/// </summary>
		private void OnDrawText(object sender, DrawEventArgs e)
		{
			GroupStatisticNode nodeStatisticItem = e.Node.Tag as GroupStatisticNode;
			if (nodeStatisticItem == null) {
				return;
			}
			e.Font = new System.Drawing.Font(GetTreeView().Font.FontFamily, e.Font.Size, FontStyle.Bold);
			if (nodeStatisticItem.NeedColor)
			{
				e.TextColor = nodeStatisticItem.FontColor;
			}
		}

		/// <summary>
		/// Removing the handler before adding it keeps at most one DataNew subscription, however
		/// often the layout switches between Panel and Content; any other layout drops the
		/// subscription. Either way, the tree is rebuilt for the new layout.
		/// </summary>
		private void OnChangeLayout(object sender, System.EventArgs e)
		{
			if (formManager.CurrentLayout == FormLayout.Panel || formManager.CurrentLayout == FormLayout.Content)
			{
				dataModel.DataNew -= new EventHandler<DataEvent>(OnDataChanged);
				dataModel.DataNew += new EventHandler<DataEvent>(OnDataChanged);
			}
			else
			{
				dataModel.DataNew -= new EventHandler<DataEvent>(OnDataChanged);
			}
			RefreshStatistics();
		}

		/// <summary>
		/// Records the tab first, so the rebuild below asks the factory for that tab's element.
		/// </summary>
		private void OnTabChange(int tab)
		{
			currentTab = tab;
			RefreshStatistics();
		}

		private void OnNodeChange(object sender, DataNodeChangeEvent e)
		{
			RefreshStatistics();
		}

		/// <summary>
		/// Several data model events share this handler; when one is raised on a worker thread,
		/// Invoke blocks until the refresh has run on the UI thread.
		/// </summary>
		private void OnDataChanged(object sender, System.EventArgs e)
		{
			if (((Control) this).InvokeRequired)
			{
				((Control) this).Invoke(refreshHandler);
				return;
			}
			RefreshStatistics();
		}

		private void OnDataModelDestroy(object sender, System.EventArgs e)
		{
			RefreshStatistics();
		}

		/// <summary>
		/// Does nothing unless the data model state equals status value 3, so events arriving in
		/// any other state are dropped and the tree waits for a later event once the state matches.
		/// </summary>
		private void RefreshStatistics()
		{
			if (ApplicationManager.Instance.GetDataModel().GetState() != (DataModelStatus) 3)
			{
				return;
			}
			// In Panel layout the tree is emptied up front, so if the descriptor lookup below
			// returns early the panel is left blank rather than stale.
			if (formManager.CurrentLayout == FormLayout.Panel)
			{
				treeModel.Nodes.Clear();
			}
			// When ShowStatistics is off (false if unset), a hidden form in Panel layout is shown,
			// docked right and the setting stored as true, so later refreshes skip this block; if
			// no descriptor is registered for ID, the refresh stops here.
			bool boolParameter = ((BaseConfiguration) Telvanor.Configuration.Configuration.Instance).GetBoolParameter("ShowStatistics", false);
			if (!boolParameter)
			{
				FormDescription formDescriptor = formManager.GetFormDescriptor(ID);
				if (formDescriptor == null)
				{
					return;
				}
				if (!formDescriptor.Visible && formManager.CurrentLayout == FormLayout.Panel)
				{
					formManager.ShowForm(ID);
					formManager.DockTo(this, DockStyle.Right);
					((BaseConfiguration) Telvanor.Configuration.Configuration.Instance).SetUserParameter("ShowStatistics", true);
				}
			}
			treeModel.Nodes.Clear();
			StatisticElementFactory instance = StatisticElementFactory.Instance;
			// The factory lock is held from handing over the license fields until the result is
			// read, so other code locking the same factory cannot change the element in between.
			lock (instance)
			{
				ICustomStatisticElement statisticElement = instance.GetStatisticElement(currentTab);
				statisticElement.NeedLicenseData = needLicenseData;
				statisticElement.LicenseState = licenseState;
				TitleStatisticNode nodesFromItem = statisticElement.RecalculateStatistic();
				// The loop walks a copy, so it is unaffected if adding a node to the tree model
				// takes it out of its former parent's collection.
				List<Node> list = new List<Node>(nodesFromItem.Nodes);
				foreach (Node item in list)
				{
					treeModel.Nodes.Add(item);
				}
			}
			GetTreeView().ExpandAll();
			((Control) GetTreeView()).ForeColor = System.Drawing.Color.FromArgb(0, 120, 120, 120);
			GetTreeView().LineColor = System.Drawing.Color.FromArgb(240, 240, 240);
			((Control) GetTreeView()).BackColor = SystemColors.ButtonFace;
		}

		/// <summary>
		/// Must be called before any refresh: it supplies the form manager and subscribes to layout
		/// changes, which drive the DataNew subscription.
		/// </summary>
		public override void RegisterForm(FormManager fManager)
		{
			formManager = fManager;
			formManager.ChangeLayout += new System.EventHandler(OnChangeLayout);
		}

		public override Guid GetFormID()
		{
			return ID;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a two-column tree whose description column (210 px) binds to each node's Text
		/// property and whose value column (80 px) binds to its Count property; Localize later
		/// replaces the value header's fixed text.
		/// </summary>
		private void InitializeComponent()
		{
			treeView = new TreeViewAdv();
			descriptionColumn = new TreeColumn();
			valueColumn = new TreeColumn();
			descriptionTextBox = new NodeTextBox();
			valueTextBox = new NodeTextBox();
			((Control) this).SuspendLayout();
			((Control) treeView).BackColor = SystemColors.Window;
			treeView.Columns.Add(descriptionColumn);
			treeView.Columns.Add(valueColumn);
			treeView.DefaultToolTipProvider = (IToolTipProvider) null;
			((Control) treeView).Dock = DockStyle.Fill;
			treeView.DragDropMarkColor = Color.Black;
			((Control) treeView).Font = new System.Drawing.Font("Calibri", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
			treeView.FullRowSelect = true;
			treeView.Indent = 5;
			treeView.LineColor = SystemColors.ControlDark;
			((Control) treeView).Location = new Point(0, 0);
			treeView.Model = (ITreeModel) null;
			((Control) treeView).Name = "treeView";
			treeView.NodeControls.Add((NodeControl) descriptionTextBox);
			treeView.NodeControls.Add((NodeControl) valueTextBox);
			treeView.SelectedNode = (TreeNodeAdv) null;
			treeView.ShowLines = false;
			((Control) treeView).Size = new Size(408, 346);
			((Control) treeView).TabIndex = 0;
			((Control) treeView).Text = "treeView";
			treeView.UseColumns = true;
			descriptionColumn.Header = string.Empty;
			descriptionColumn.SortOrder = SortOrder.None;
			descriptionColumn.TooltipText = null;
			descriptionColumn.Width = 210;
			valueColumn.Header = "Значение";
			valueColumn.SortOrder = SortOrder.None;
			valueColumn.TooltipText = null;
			valueColumn.Width = 80;
			((BindableControl) descriptionTextBox).DataPropertyName = "Text";
			((BindableControl) descriptionTextBox).IncrementalSearchEnabled = true;
			((NodeControl) descriptionTextBox).LeftMargin = 3;
			((NodeControl) descriptionTextBox).ParentColumn = descriptionColumn;
			descriptionTextBox.UseCompatibleTextRendering = true;
			((BindableControl) valueTextBox).DataPropertyName = "Count";
			((BindableControl) valueTextBox).IncrementalSearchEnabled = true;
			((NodeControl) valueTextBox).LeftMargin = 3;
			((NodeControl) valueTextBox).ParentColumn = valueColumn;
			valueTextBox.UseCompatibleTextRendering = true;
			((ContainerControl) this).AutoScaleDimensions = new SizeF(6f, 13f);
			((ContainerControl) this).AutoScaleMode = AutoScaleMode.Font;
			((System.Windows.Forms.Form) this).ClientSize = new Size(408, 346);
			((Control) this).Controls.Add((Control) treeView);
			((Control) this).Font = new System.Drawing.Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte) 204);
			((Control) this).Name = "Statistics";
			((System.Windows.Forms.Form) this).ShowIcon = false;
			((Control) this).ResumeLayout(false);
		}

		private sealed partial class HardwareEventSweeper : HWEventSweeperBase
		{
			/// <summary>
			/// Control whose thread the invoke members forward to; when it is null they throw
			/// ArgumentNullException and InvokeRequired reports false.
			/// </summary>
			private readonly Control synchronizeControl;

			/// <summary>
			/// Raised by NewEvent; the null-conditional call tolerates it having no handler
			/// attached.
			/// </summary>
			private EventHandler<HardwareEventArgs> hardwareEventHandler;

			public HardwareEventSweeper(Control control)
			{
				synchronizeControl = control;
			}

			public override void BeforeProcess()
			{
			}

			public override void AfterProcess()
			{
			}
			
			public override void ObsoleteEvents(System.Collections.Generic.IEnumerable<CustomEventDescriptor> events)
			{
			}

			/// <summary>
			/// Forwards only internal events of the three types tested below, each wrapped in
			/// HardwareEventArgs carrying its type; other descriptors and types are ignored, and
			/// any exception, including one from the handler, is logged and swallowed.
			/// </summary>
			public override void NewEvent(CustomEventDescriptor eventDescriptor)
			{
				try
				{
					InternalEvent internalEvent = eventDescriptor as InternalEvent;
					if (internalEvent == null)
					{
						return;
					}
					if (internalEvent.EventType == InternalEventType.NewNodeDataAdded || internalEvent.EventType == InternalEventType.NodeDataChanged || internalEvent.EventType == InternalEventType.LicenseStateChanged)
					{
						hardwareEventHandler?.Invoke(this, new HardwareEventArgs(internalEvent.EventType));
					}
				}
				catch (System.Exception argument)
				{
					LoggerSingleton.Instance.Logger.Error("Unhandled exception", argument);
				}
			}

			/// <summary>
			/// A null sequence is ignored, and since NewEvent catches its own errors, the outer
			/// catch only sees failures from enumerating the sequence itself.
			/// </summary>
			public override void NewEvents(System.Collections.Generic.IEnumerable<CustomEventDescriptor> events)
			{
				if (events == null) {
					return;
				}
				try
				{
					foreach (CustomEventDescriptor eventDescriptor in events) {
						NewEvent(eventDescriptor);
					}
				}
				catch (System.Exception argument)
				{
					ApplicationManager.Instance.GetLogger().Error("Unhandled exception", argument);
				}
			}

			public override void InitialState(System.Guid id, byte[][] states, InitialStateEventType eventType)
			{
			}

			public override void InitialBreakState(System.Guid id, byte[][] states, InitialStateEventType eventType)
			{
			}

			public override void BeforeInitStateEvent()
			{
			}

			public override void AfterInitStateEvent()
			{
			}

			public override void ClearEvents()
			{
			}

			public override Control SynchronizeObject()
			{
				return synchronizeControl;
			}

			public override void StopListenEvents(System.Guid id)
			{
			}

			public override IAsyncResult BeginInvoke(Delegate method, object[] args)
			{
				if (synchronizeControl == null) {
					throw new ArgumentNullException();
				}
				return synchronizeControl.BeginInvoke(method, args);
			}

			public override object EndInvoke(IAsyncResult result)
			{
				if (synchronizeControl == null) {
					throw new ArgumentNullException();
				}
				return synchronizeControl.EndInvoke(result);
			}

			public override object Invoke(Delegate method, object[] args)
			{
				if (synchronizeControl == null) {
					throw new ArgumentNullException();
				}
				return synchronizeControl.Invoke(method, args);
			}

			public override bool InvokeRequired
			{
				get
				{
					if (synchronizeControl != null)
					{
						return synchronizeControl.InvokeRequired;
					}
					return false;
				}
			}
		}

		private delegate void RefreshHandler();

		private sealed partial class HardwareEventArgs : System.EventArgs
		{
			/// <summary>
			/// Internal event type that passed the filter in NewEvent.
			/// </summary>
			private InternalEventType eventType;
		}
	}
}
