/*
 * Shows systems and segments in a tree with a check box on each node, and uses those check boxes
 * to start or stop segment reading through the application's listener manager. Segment names are
 * drawn in red while the listener reports a connection error for that segment. When the listener
 * reports a segment or system state change, the tree is repainted on the main form's thread.
 * Loading a new project rebuilds the reading list from the segments present in the tree and then
 * selects a default node. Whether check boxes can be edited depends on the application type and
 * the current user's rights, and this is checked again whenever the user changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Telvanor.GUI.Common.Properties;
using Telvanor.GUI.Common.TreeEnvironment;
using Telvanor.GUI.Common.Forms.FormManager;
using Telvanor.Configuration;
using Engine;
using Core.tree;
using DataManager.Events;
using Localization;
using Core.Managment;
using Core.Common;

namespace Telvanor.GUI.Management.Forms.NavigationTree
{
	[System.ComponentModel.ToolboxItem(true)]
	public class NavigationFormControl : CommonPropertyForm
	{
		NodeCheckBox nodeCheckBox;
		NodeIcon nodeIcon1;
		NodeTextBox _Text;
		NodeTextBox nodeTextBox;


		readonly DataController dataController = ApplicationManager.Instance.GetDataController();

		public NavigationFormControl()
		{
			this.descriptionVisitor = new Engine.Controls.Common.CommonDescriptionVisitor(6, dataController);
			this.InitializeComponent();

			nodeCheckBox.CheckStateChanged += this.nodeCheckBox_CheckStateChanged;
			_Text.DrawText += _Text_DrawText;

			Tree.HideSelection = false;

			ApplicationManager.Instance.GetListenerManager().ChangeSegmentState += this.ChangeSegmentState;
			ApplicationManager.Instance.GetListenerManager().ChangeSystemState += this.ChangeSystemState;

			Telvanor.Configuration.Configuration.Instance.ChangeUser += this.nodeCheckBox_CheckStateChanged;
		}


		/// <summary>
		/// Nodes without a TreeEntity tag or without a known segment state keep the color the node
		/// control would use anyway; only a known state picks red or the default text color.
		/// </summary>
		private void _Text_DrawText(object sender, DrawEventArgs e)
		{
			TreeEntity entity = e.Node.Tag as TreeEntity;
			if (entity == null)
				return;

			SegmentState segmentState = ApplicationManager.Instance.GetListenerManager().GetSegmentState(entity.CustomNode.Guid);
			if (segmentState == null)
				return;

			e.TextColor = segmentState.ConnectionError ? Color.Red : SystemColors.ControlText;
		}

		/// <summary>
		/// Editing is allowed only in Monitoring or Simple mode for a user whose rights include
		/// Move; every other combination disables it. Besides handling check state changes, this
		/// runs on each user change from the configuration.
		/// </summary>
		private void nodeCheckBox_CheckStateChanged(object sender, EventArgs e)
		{
			// The field is assigned in InitializeComponent; if it has not been set yet, the update
			// is skipped.
			if (this.nodeCheckBox == null)
				return;

			if (ApplicationManager.Instance.ApplicationType == Core.Common.ApplicationType.Monitoring 
				|| ApplicationManager.Instance.ApplicationType == ApplicationType.Simple)
			{
				// The Move flag is tested with a bitwise AND against the user's rights mask, so
				// other flags in the mask do not matter.
				if ((Telvanor.Configuration.Configuration.Instance.CurrentUser.GetUserRights() & Core.UserRights.Move) > 0)
				{
					this.nodeCheckBox.EditEnabled = true;
					return;
				}
			}

			this.nodeCheckBox.EditEnabled = false;
		}

		/// <summary>
		/// The check box is inserted at index 0 so it comes before the inherited node controls. The
		/// first column holds this class's check box, icon and text, while the second column takes
		/// the base class's icon and text controls, which are reached through base because fields
		/// of the same name here hide them. The third column shows the Column2 property.
		/// </summary>
		private void InitializeComponent()
		{
			this.Tree.UseColumns = true;
			this.nodeCheckBox = new NodeCheckBox()
			{
				DataPropertyName = "Checked",
				IncrementalSearchEnabled = true,
				LeftMargin = 3,
				EditEnabled = true
			};
			this.Tree.NodeControls.Insert(0, nodeCheckBox);
			this.nodeIcon1 = new NodeIcon()
			{
				DataPropertyName = "Image",
				IncrementalSearchEnabled = true,
				LeftMargin = 3
			};
			this.Tree.NodeControls.Add(this.nodeIcon1);
			this._Text = new NodeTextBox()
			{
				DataPropertyName = "Text",
				IncrementalSearchEnabled = true,
				LeftMargin = 3,
				UseCompatibleTextRendering = true
			};
			this.Tree.NodeControls.Add(this._Text);
			this.nodeTextBox = new NodeTextBox()
			{
				DataPropertyName = "Column2",
				IncrementalSearchEnabled = true,
				LeftMargin = 3,
				UseCompatibleTextRendering = true
			};
			this.Tree.NodeControls.Add(this.nodeTextBox);

			TreeColumn treeColumn = new TreeColumn(LocString.KeyToString("18f057f8-c755-4fe0-8f65-5473800cefe4"), 200);
			this.Tree.Columns.Add(treeColumn);
			this.nodeCheckBox.ParentColumn = treeColumn;
			this.nodeIcon1.ParentColumn = treeColumn;
			this._Text.ParentColumn = treeColumn;

			TreeColumn treeColumn1 = new TreeColumn(LocString.KeyToString("cc546318-4e87-4fad-9073-73cada5bf49c"), 200);
			this.Tree.Columns.Add(treeColumn1);
			base.nodeIcon1.ParentColumn = treeColumn1;
			base._Text.ParentColumn = treeColumn1;

			TreeColumn treeColumn2 = new TreeColumn(LocString.KeyToString("75ab03d3-36b8-4b3d-939f-c2c92ecd83d4"), 250);
			this.Tree.Columns.Add(treeColumn2);
			this.nodeTextBox.ParentColumn = treeColumn2;


		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			Size treeSize = Tree.GetPreferredSize(proposedSize);

			// The height is one extra row plus half a row on top of every node that AllNodes
			// returns; for example, RowHeight 16 and 10 nodes give 16 * 11 + 8 = 184.
			int height = Tree.RowHeight * (Tree.AllNodes.Count() + 1) + Tree.RowHeight/2;

			Size toolSize = this.toolStripContainer.GetPreferredSize(proposedSize);
			// The width comes from the tree, and the height adds the tool strip, the margins and
			// the padding to the row-based height.
			return new Size(treeSize.Width, height + toolSize.Height + Margin.Top + Margin.Bottom + this.Padding.Top + this.Padding.Bottom);
		}

		public override int GetViewMode()
		{
			return Core.Commands.ViewMode.Null;
		}

		protected override void SetVisitor()
		{
			// Every branch, including model types that are not listed, installs the same Visitor,
			// so the model type currently has no effect on the result.
			switch (this.dataModel.GetModelType())
			{
				case Core.tree.TreeBuilders.BuilderTypeEnum.DefaultTreeModel:
					{
						base.SetNewVisitor(new Visitor(this.treeModel, nodes, this.dataController, GetHolder()));
						return;
					}
				case Core.tree.TreeBuilders.BuilderTypeEnum.AnotherSystemsTreeModel:
				case Core.tree.TreeBuilders.BuilderTypeEnum.ListBuilder:
				case Core.tree.TreeBuilders.BuilderTypeEnum.ListBuilderByType:
					{
						base.SetNewVisitor(new Visitor(this.treeModel, nodes, this.dataController, GetHolder()));
						return;
					}
			}
			base.SetNewVisitor(new Visitor(this.treeModel, nodes, this.dataController, GetHolder()));
		}

		private void ChangeSegment(TreeEntity node)
		{
			SegmentTreeNode segment = node.CustomNode as SegmentTreeNode;
			if (segment == null)
				return;
			// The Unchecked state adds the segment to reading, and any other state stops reading
			// it. Nodes that are not segments are ignored.
			if (node.Checked == CheckState.Unchecked)
			{
				ApplicationManager.Instance.GetListenerManager().AddReadingSegment(segment.Guid);
			}
			else
			{
				ApplicationManager.Instance.GetListenerManager().StopReadingSegment(segment.Guid);
			}
		}
		/// <summary>
		/// For a system node, this applies the segment rule to each of its direct segment children,
		/// and clears the whole listener unless the system is now Checked. For any other node, only
		/// that node is passed to ChangeSegment.
		/// </summary>
		private void nodeCheckBox_CheckStateChanged(object sender, TreePathEventArgs e)
		{
			NodeCheckBox checkBox = sender as NodeCheckBox;
			if (checkBox == null)
				return;

			TreeNodeAdv nodeAdv = base.Tree.FindNode(e.Path);
			TreeEntity treeEntity = nodeAdv.Tag as TreeEntity;
			if (treeEntity == null)
				return;

			SystemTreeNode systemTree = treeEntity.CustomNode as SystemTreeNode;
			if (systemTree != null)
			{
				foreach (Node node in treeEntity.Nodes)
				{
					TreeEntity entity = node as TreeEntity;
					if (entity != null && entity.CustomNode is SegmentTreeNode)
					{
						ChangeSegment(entity);
					}
				}
				if (treeEntity.Checked != CheckState.Checked)
				{
					ApplicationManager.Instance.GetListenerManager().Clear();
				}
				return;
			}

			ChangeSegment(treeEntity);
		}

		protected override void DataModel_SynchroNodeAdd(object sender, DataNodesAddEvent e)
		{
			// Synchronized additions are handled exactly like ordinary node additions.
			this.DataModel_NodeAdd(sender, e);
		}

		/// <summary>
		/// The empty override means that selecting a node here runs none of the base class's
		/// selection handling.
		/// </summary>
		protected override void NodeSelect(object sender, EventArgs e)
		{
		}
		protected override void DataModel_NewProject(object sender, DataEvent e)
		{
			base.DataModel_NewProject(sender, e);
			BaseListenerManager manager = ApplicationManager.Instance.GetListenerManager();
			// The listener is emptied first so that segments from the previous project do not stay
			// registered.
			manager.Clear();
			// A segment is registered only if the tree holds at least one entity for it.
			foreach (CustomTreeNode segment in this.dataController.GetSegments(this, Guid.Empty))
			{
				if (!this.nodes.ContainsNode(segment.Guid))
					continue;

				TreeEntity nodeSave = this.nodes.GetNodes(segment.Guid).FirstOrDefault();

				if (nodeSave == null)
					continue;

				manager.AddReadingSegment(segment.Guid);
			}
			// For list models, or when exactly one segment ended up registered, the first
			// segment's node is selected. Otherwise, every node of the system is selected.
			if(this.dataModel.GetModelType() == Core.tree.TreeBuilders.BuilderTypeEnum.ListBuilderByType || 
				this.dataModel.GetModelType() == Core.tree.TreeBuilders.BuilderTypeEnum.ListBuilder ||
				manager.GetItems().Count() == 1)
			{

				CustomTreeNode child = ListHelper.ListFirstOrDefault(dataController.GetSegments(this, Guid.Empty));
				if (child == null)
					return;

				TreeEntity entity = this.nodes.GetNodes(child.Guid).FirstOrDefault();
				if (entity == null)
					return;

				TreeNodeAdv node = base.Tree.FindNodeByTag(entity);
				if (node != null)
					node.IsSelected = true;

				return;
			}

			SystemTreeNode systemTree = dataController.GetSystemTreeNode();
			if (systemTree == null)
				return;
			ICollection<TreeEntity> entities = this.nodes.GetNodes(systemTree.Guid);

			foreach (TreeEntity treeEntity in entities)
			{
				TreeNodeAdv node = base.Tree.FindNodeByTag(treeEntity);
				if (node != null)
					node.IsSelected = true;
			}
		}


		private void ChangeSegmentState(Guid guid, SegmentState state)
		{
			// BeginInvoke queues the repaint on the main form's thread and returns without waiting
			// for it.
			FormManager.Instance.MainForm.BeginInvoke(new MethodInvoker(Tree.Invalidate));
		}

		private void ChangeSystemState()
		{
			FormManager.Instance.MainForm.BeginInvoke(new MethodInvoker(Tree.Invalidate));
		}
	}
}
