/*
 * Displays a two-column sorted tree of names and statuses for one segment; a visitor fills it and
 * the shared InfoLoader keeps it current. Run builds the visitor by reflection and resets the
 * tree. It registers the segment and every planar node guid with the loader, and starts the loader
 * only for a live segment with auto-update on. The loader's OnLoad calls Reset(Guid, Guid) to
 * repaint and forward to OnItemLoad. Pause, Resume and Touch drive the loader, and Stop also
 * detaches the handlers.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

using Telvanor.GUI.Common.TreeEnvironment;
using Telvanor.GUI.Common.TreeStates;
using Telvanor.GUI.Management.MenuBuilders;

using Core.Managment;
using Core.tree;
using Core.tree.Utils;

using Engine;
using Engine.Controls.Common;
using Engine.MenuBuilders;
using Engine.Utils.Sorting;

using Localization;

namespace Telvanor.GUI.Management.Controls.TreeStates
{
	public class TreeInfo : ActionTreeContainerControl
	{
		#region Fields
        private Guid segmnetGuid;
		private CommonControlVisitor visitor;
		private IContainer components;

		private TreeColumn titleColumn;
		private TreeColumn valueColumn;
		private NodeTextBox titleTextBox;
		private NodeStateIcon nodeStateIcon;
		private NodeTextBox valueTextBox;

		public OnLoad OnItemLoad;
		public StartStateVectorLoader OnStartLoader;
		public StopStateVectorLoader OnStopLoader;

        /// <summary>
        /// Constructor signature that Run requires of a visitor type, in the same order as the
        /// arguments Run passes: CommonTreeModel, NodesList, DataController, TreeHolder.
        /// </summary>
        private readonly Type[] _types = new Type[4];
		protected readonly NodesList nodes = new NodesList();

		#endregion Fields

		#region ctor
		public TreeInfo()
		{
			InitializeComponent();

			// Set after InitializeComponent, which leaves Model null; the view shows treeModel
			// through a wrapper that orders nodes with an ascending AddressSorter.
			var sortedTreeModel = new SortedTreeModel(treeModel);
            sortedTreeModel.Comparer = new AddressSorter(SortOrder.Ascending);
            mainTreeView.Model = sortedTreeModel;

            _types[0] = typeof(CommonTreeModel);
			_types[1] = typeof(NodesList);
			_types[2] = typeof(DataController);
			_types[3] = typeof(TreeHolder);
		}
		#endregion ctor

		#region Overrides
		protected override void InitializeComponentStringsLoc()
		{
			base.InitializeComponentStringsLoc();

			titleColumn.Header = LocString.KeyToString("NameAddress");
			valueColumn.Header = LocString.KeyToString("ValueAddress");
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			InitializeComponentStringsLoc();
		}
		#endregion

		#region Пblic
		public void Run<T>(Guid guid, T visitorType, bool autoUpdate, bool needReadFromDevice, Guid selectedGuid) where T : Type
		{
			// visitorType must declare a public constructor whose parameters match _types.
			var constructorInfo = visitorType.GetConstructor(_types);
		    var visitor = (CommonControlVisitor) constructorInfo.Invoke(new object[] {treeModel, nodes, dataController, new TreeHolder(mainTreeView)});
			segmnetGuid = guid;
			this.visitor = visitor;
			// A device read happens only if the caller asks for one and the node's segment is
			// started without a connection error; a missing state counts as no read.
			bool needUpdate = needReadFromDevice;
            if (needUpdate)
            {
                var state = ApplicationManager.Instance.GetListenerManager().GetSegmentState(dataController.GetNode(this, guid).SegmentGuid);
                needUpdate = state != null && state.IsStarted && !state.ConnectionError;
            }
			Reset(needUpdate);
			
			InfoLoader.Instance.Touch(needUpdate);

            if (needUpdate)
            {
			    if (autoUpdate)
				    InfoLoader.Instance.Start();
            }

			// The selection is restored only when selectedGuid maps to an entity whose tree node
			// is found; otherwise the view is left as Reset built it.
			if (!nodes.ContainsNode(selectedGuid)) return;

			var entity = nodes.GetNodes(selectedGuid).FirstOrDefault();
			if (entity == null) return;

			var tree = Tree.FindNodeByTag(entity);
			if (tree == null) return;

			tree.IsSelected = true;
			Tree.ScrollTo(tree);
		}

		private void Reset(bool needUpdate)
		{
			nodes.Clear();
			treeModel.Nodes.Clear();
            
			var item = dataController.GetNode(this, segmnetGuid);
			// The visitor was built over treeModel and nodes, so visiting the segment item
			// repopulates both after the clears above.
			item.AcceptVisitor(null, visitor);

			try
			{
				InfoLoader.Instance.AddItemToRequest(segmnetGuid);
				foreach (var pair in nodes.GetPlanarNodes())
					InfoLoader.Instance.AddItemToRequest(pair.Entity.CustomNode.Guid);

				InfoLoader.Instance.OnLoad = Reset;
				// Start and stop handlers are attached only when a device read was allowed.
				if (needUpdate)
				{
					InfoLoader.Instance.OnSart = OnStartLoader;
					InfoLoader.Instance.OnStop = OnStopLoader;
				}
			}
			catch (Exception)
			{}

			mainTreeView.ExpandAll();
		}

		/// <summary>
		/// Loader callback: repaints so new values show, then passes the item and value guids to
		/// OnItemLoad if one is set.
		/// </summary>
		private void Reset(Guid itemGuid, Guid valueGuid)
		{
			mainTreeView.Invalidate();
			if (OnItemLoad != null) OnItemLoad(itemGuid, valueGuid);
		}

		public void Stop()
		{
			InfoLoader.Instance.Stop();
			InfoLoader.Instance.OnLoad -= Reset;
			InfoLoader.Instance.OnSart -= OnStartLoader;
			InfoLoader.Instance.OnStop -= OnStopLoader;
		}

		public void Pause()
		{
			InfoLoader.Instance.Pause();
		}

		public void Resume()
		{
			InfoLoader.Instance.Start();
		}

		public void Touch(bool needReadFromDevice)
		{
			InfoLoader.Instance.Touch(needReadFromDevice);
			mainTreeView.FullUpdate();
		}

		protected override IMenuBuilder GetMenuBuilder()
		{
            return new TreeInfoMenuBuilder();
		}
		#endregion


		#region Инициализация компонентов
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The icon and name share titleColumn and the status text sits in valueColumn; each node
		/// control reads the node property named by its DataPropertyName.
		/// </summary>
		private void InitializeComponent()
		{
			this.titleColumn = new TreeColumn();
			this.valueColumn = new TreeColumn();
			this.nodeStateIcon = new NodeStateIcon();
			this.titleTextBox = new NodeTextBox();
			this.valueTextBox = new NodeTextBox();
			this.SuspendLayout();
			// 
			// mainTreeView
			// 
			this.mainTreeView.BackColor = System.Drawing.SystemColors.Window;
			this.mainTreeView.Columns.Add(titleColumn);
			this.mainTreeView.Columns.Add(valueColumn);
			this.mainTreeView.DefaultToolTipProvider = null;
			this.mainTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainTreeView.DragDropMarkColor = System.Drawing.Color.Black;
			this.mainTreeView.LineColor = System.Drawing.SystemColors.ControlDark;
			this.mainTreeView.Location = new System.Drawing.Point(0, 0);
			this.mainTreeView.Model = null;
			this.mainTreeView.Name = "mainTreeView";
			this.mainTreeView.NodeControls.Add(this.nodeStateIcon);
			this.mainTreeView.NodeControls.Add(this.titleTextBox);
			this.mainTreeView.NodeControls.Add(this.valueTextBox);
			this.mainTreeView.SelectedNode = null;
			this.mainTreeView.Size = new System.Drawing.Size(321, 288);
			this.mainTreeView.TabIndex = 0;
			this.mainTreeView.Text = "mainTreeView";
			this.mainTreeView.UseColumns = true;
			// 
			// titleColumn
			// 
			this.titleColumn.Header = "Name";
			this.titleColumn.MinColumnWidth = 150;
			this.titleColumn.SortOrder = System.Windows.Forms.SortOrder.None;
			this.titleColumn.TooltipText = null;
			this.titleColumn.Width = 300;
			// 
			// valueColumn
			// 
			this.valueColumn.Header = "Value";
			this.valueColumn.MinColumnWidth = 150;
			this.valueColumn.SortOrder = System.Windows.Forms.SortOrder.None;
			this.valueColumn.TooltipText = null;
			this.valueColumn.Width = 300;
			// 
			// nodeStateIcon
			// 
			this.nodeStateIcon.DataPropertyName = "ManagmentImage";
			this.nodeStateIcon.LeftMargin = 1;
			this.nodeStateIcon.ParentColumn = this.titleColumn;
			this.nodeStateIcon.ScaleMode = Aga.Controls.Tree.ImageScaleMode.Clip;
			// 
			// titleTextBox
			// 
			this.titleTextBox.DataPropertyName = "Text";
			this.titleTextBox.IncrementalSearchEnabled = true;
			this.titleTextBox.LeftMargin = 3;
			this.titleTextBox.ParentColumn = this.titleColumn;
			this.titleTextBox.UseCompatibleTextRendering = true;
			// 
			// valueTextBox
			// 
			this.valueTextBox.DataPropertyName = "ManagmentStatus";
			this.valueTextBox.IncrementalSearchEnabled = true;
			this.valueTextBox.LeftMargin = 3;
			this.valueTextBox.ParentColumn = this.valueColumn;
			this.valueTextBox.UseCompatibleTextRendering = true;
			// 
			// TreeInfo
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "TreeInfo";
			this.Size = new System.Drawing.Size(321, 288);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
