/*
 * Shows partitions in a docked management toolbox, driven by the Partition sweeper and the viewer
 * manager, and mirrors selections made in other management views. Partition or partition group
 * clicks elsewhere are resolved to partition nodes, selected, and kept in _cachedList; relay group
 * and extinguisher zone clicks clear both. When segment state changes, the toolbox draws the
 * showing segments and then reselects the cached nodes. Per-item sweeper events are forwarded to
 * the toolbox, and zoom and view changes are stored in the shared ManagmentInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvanor.GUI.Common.Forms.FormManager;
using Core.Managment;
using Core.tree;
using Engine;
using Engine.Managment;
using Engine.Sweepers;
using Localization;


namespace Telvanor.GUI.Management.Forms
{
	public class ManagmentPartitionsForm : RegisteredForm
	{
		public static readonly Guid ID = new Guid("6794D522-23F0-4DFD-B988-B8D1788D7D37");

		private readonly ManagmentSweeper _managmentSweeper;

		/// <summary>
		/// Last selection that came from another view; reapplied after segment redraws and emptied
		/// when this form or an unrelated item type takes the selection.
		/// </summary>
		private readonly List<CustomTreeNode> _cachedList = new List<CustomTreeNode>();

		private Controls.ManagmentToolBox _managmentToolBox;


		public ManagmentPartitionsForm()
		{
			InitializeComponent();
			OnCulture();

			
			_managmentToolBox.ItemMouseClick += OnItemsClick;

			_managmentToolBox.ZoomChanged += OnSetZoom;
			_managmentToolBox.ViewChanged += OnSetView;

			ItemSelector.Instance.PartitionClick += OnPartitionClick;
			ItemSelector.Instance.PartitionGroupClick += OnPartitionGroupClick;
			ItemSelector.Instance.RelayGroupClick +=  OnOtherItemsClick;
			ItemSelector.Instance.ExtiguisherZoneClick +=  OnOtherItemsClick;


			ApplicationManager.Instance.GetViewerManager().ChangeSegmentState += OnChangeSegmentState;
			ApplicationManager.Instance.GetViewerManager().FullUpdate += OnFullUpdate;

			_managmentSweeper = ApplicationManager.Instance.GetManagmentSweeper(SweeperType.Partition);
			_managmentSweeper.DataChange += OnDataChange;
			_managmentSweeper.ItemEvent += OnItemEvent;
			_managmentSweeper.Start += OnStart;
			_managmentSweeper.Stop += _managmentToolBox.ItemsOff;
		
		}

		private void OnCulture()
		{
			Text = LocString.KeyToString(Keys.PartitionWindowCaption);
			TabText = LocString.KeyToString(Keys.PartitionWindowCaption);
			_managmentToolBox.Title = LocString.KeyToString(Keys.PartitionWindowCaption);
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			OnCulture();
		}

		private void OnItemEvent(Guid guid, int partNumber, int condition, int subsystem, bool ison)
		{
			// Each event goes to the toolbox with its item and part details instead of triggering
			// a full redraw.
			_managmentToolBox.Event(guid, partNumber, condition, subsystem, ison);
		}

		private void OnDataChange(ManagmentDictionary managmentDictionary, BaseManagmentInfo managmentInfo)
		{
			_managmentToolBox.Clear();

			int zoom = managmentInfo.ZoomPartitions;
			_managmentToolBox.View = managmentInfo.ViewPartitions;
			_managmentToolBox.Zoom = zoom;

			_managmentToolBox.FillData(managmentDictionary);
		}

		private void OnChangeSegmentState(object o, ViewSegmentEventArgs viewSegmentEventArgs)
		{
			_managmentToolBox.DrawItems(ApplicationManager.Instance.GetViewerManager().GetShowingSegments());
			// Reapplying the cached nodes after drawing keeps an external selection across segment
			// state changes.
			_managmentToolBox.SelectItems(_cachedList, false);
		}

		private void OnFullUpdate(IEnumerable<Guid> guidse)
		{
			_managmentToolBox.DrawItems(guidse);
		}


		private void OnItemsClick(ICollection<Guid> guid)
		{
			// A click here replaces any external selection, so the cache is emptied before
			// broadcasting with this form as sender.
			_cachedList.Clear();

			ItemSelector.Instance.OnPartitionClick(this, guid, false);
			ApplicationManager.Instance.GetEventManager().LastSelectedManagmentConditionItemOwner = GetFormID();
		}

		private static void OnSetZoom(int zoom)
		{
			ApplicationManager.Instance.ManagmentInfo.ZoomPartitions = zoom;
		}

		private static void OnSetView(ManagmentView managmentView)
		{
			ApplicationManager.Instance.ManagmentInfo.ViewPartitions = managmentView;
		}

		private void OnOtherItemsClick(object sender, ICollection<Guid> guid, bool simple)
		{
			_cachedList.Clear();
			_managmentToolBox.ClearSelection();
		}

		private void OnPartitionClick(object sender, ICollection<Guid> guid, bool simple)
		{
			// Skips the echo of this form's own broadcast.
			if (sender == this)
				return;


			// GUIDs that do not resolve to a node give null and are dropped.
			var items = guid.Select(a => _managmentToolBox.Controller.GetNode(this, a))
					.Where(cn => cn != null)
					.ToList();

			_cachedList.Clear();
			_cachedList.AddRange(items);

			_managmentToolBox.ClearSelection();
			_managmentToolBox.SelectItems(items, false);
		}

		private void OnPartitionGroupClick(object sender, ICollection<Guid> guid, bool simple)
		{
			
			var items = new List<CustomTreeNode>();
			foreach (var id in guid)
			{
				// Partitions from each group are appended in turn; a partition shared by several
				// clicked groups is not deduplicated.
				items.AddRange(_managmentToolBox.Controller.GetPartitionsByPartitionGroup(id));
			}

			_cachedList.Clear();
			_cachedList.AddRange(items);

			_managmentToolBox.ClearSelection();
			_managmentToolBox.SelectItems(items, false);
		}

		public override Guid GetFormID()
		{
			return ID;
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this._managmentToolBox = new Controls.ManagmentToolBox();
			this.SuspendLayout();
			// 
			// _managmentToolBox
			// 
			this._managmentToolBox.AllowDrop = true;
			this._managmentToolBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._managmentToolBox.Location = new System.Drawing.Point(0, 0);
			this._managmentToolBox.Name = "_managmentToolBox";
			this._managmentToolBox.Size = new System.Drawing.Size(284, 264);
			this._managmentToolBox.TabIndex = 0;
			// 
			// ManagmentPartitionsForm
			// 
			this.ClientSize = new System.Drawing.Size(284, 264);
			this.Controls.Add(this._managmentToolBox);
			this.Icon = ((System.Drawing.Icon)(ImageResources.ResourceManager.GetObject("MonitoringPartitions")));
			this.Name = "ManagmentPartitionsForm";
			this.ResumeLayout(false);

		}

		private void OnStart(Guid guid)
		{
			_managmentToolBox.ReDraw();
		}

		#endregion

	}
}
