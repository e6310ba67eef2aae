/*
 * Registered window that shows extinguisher zones in a ManagmentToolBox and keeps it in step with
 * the extinguisher sweeper, item selection and form layout. The constructor wires all
 * subscriptions: sweeper data changes rebuild the toolbox through Run, sweeper item events and
 * starts redraw it, and segment changes in the viewer manager redraw the segments now showing.
 * Clicks in the toolbox are broadcast through ItemSelector, while clicks on partitions, partition
 * groups and relay groups clear this form's selection. In the Segments layout the form hides
 * itself when there are no zones to show.
 */
using System;
using System.Linq;
using Core;
using Core.tree;
using Core.tree.TreeBuilders;
using Core.Managment;
using Engine;
using Engine.Managment;
using DataManager;
using Telvanor.GUI.Management.Controls;
using System.Collections.Generic;
using Engine.Sweepers;
using Telvanor.GUI.Common.Forms;
using Telvanor.GUI.Common.Forms.FormManager;

namespace Telvanor.GUI.Management.Forms
{
	/// <summary>
	/// Summary description for ExtinguisherZoneForm.
	/// </summary>
    public class ExtinguisherZoneForm : Telvanor.GUI.Common.Forms.FormManager.RegisteredForm
	{
        public static readonly Guid ID = new Guid("6BCB3843-08F5-46b8-A498-01EDABBC32AC");
		private ManagmentToolBox managmentToolBox;
		/// <summary>
		/// Data controller used to resolve selected guids into nodes and to count zones per
		/// segment.
		/// </summary>
		private readonly DataController _controller = ApplicationManager.Instance.GetDataController();
		/// <summary>
		/// Extinguisher sweeper; its DataChange event drives Run, and its Stop event switches the
		/// toolbox items off.
		/// </summary>
		private readonly ManagmentSweeper managmentSweeper;
		private System.ComponentModel.IContainer components;

		public ExtinguisherZoneForm()
		{

            InitializeComponent();
            ReloadTextObject();

			managmentToolBox.ItemMouseClick += managmentToolBox_ItemMouseClick;
			managmentToolBox.ZoomChanged += managmentToolBox_ZoomChanged;
			managmentToolBox.ViewChanged += managmentToolBox_ViewChanged;
			Engine.Managment.ItemSelector.Instance.ExtiguisherZoneClick += managmentToolBox_ItemSelect;
			Engine.Managment.ItemSelector.Instance.PartitionGroupClick += managmentToolBox_ItemLostFocus;
			Engine.Managment.ItemSelector.Instance.PartitionClick += managmentToolBox_ItemLostFocus;
			Engine.Managment.ItemSelector.Instance.RelayGroupClick += managmentToolBox_ItemLostFocus;
			ApplicationManager.Instance.GetViewerManager().ChangeSegmentState += (s, e) =>
				{
					managmentToolBox.DrawItems(ApplicationManager.Instance.GetViewerManager().GetShowingSegments());
				};

			ApplicationManager.Instance.GetViewerManager().FullUpdate += managmentToolBox_FullUpdated;

			managmentSweeper = ApplicationManager.Instance.GetManagmentSweeper(SweeperType.Extinguishers);
			managmentSweeper.DataChange += Run;
			managmentSweeper.ItemEvent += managmentSweeper_ItemEvent;
			managmentSweeper.Start += managmentSweeper_Start;
			managmentSweeper.Stop += managmentToolBox.ItemsOff;

			GUI.Common.Forms.FormManager.FormManager.Instance.ChangeLayout += FormManager_Change_Layout;

		}

		/// <summary>
		/// Sets the same localized caption on the window, the tab and the toolbox title; it runs
		/// both from the constructor and from OnCreateControl.
		/// </summary>
		private void ReloadTextObject()
        {
            Text = Localization.LocString.KeyToString("ExtinguisherZones");
            // На случай, если уже обработчик TabPageControl.ActiveTabChanged подписался раньше
            // и включил отображение заголовка, делаем дополнительное присваивание
            TabText = Localization.LocString.KeyToString("ExtinguisherZones");
            managmentToolBox.Title = Localization.LocString.KeyToString("ExtinguisherZones");
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ReloadTextObject();
        }
       
		/// <summary>
		/// Rebuilds the toolbox from the sweeper's dictionary, but only once the data model reports
		/// Ready. View and zoom come from the saved management info and are applied before
		/// FillData; afterwards the form is shown or hidden according to whether the dictionary
		/// holds any items.
		/// </summary>
		private void Run(Engine.Sweepers.ManagmentDictionary dictionary, BaseManagmentInfo info)
		{
			if (ApplicationManager.Instance.GetDataModel().GetState() != DataModelStatus.Ready)
				return;

			managmentToolBox.Clear();

			var zoom = info.ZoomExtinguishers;

			managmentToolBox.View = info.ViewExtinguishers;
			managmentToolBox.Zoom = zoom;
			managmentToolBox.FillData(dictionary);
			
			SetVisible(dictionary.Items.Any());

		}

		private void managmentToolBox_FullUpdated(IEnumerable<Guid> obj)
		{
			managmentToolBox.DrawItems(obj);
		}

		/// <summary>
		/// View and zoom changes made in the toolbox are written back to the shared management
		/// info, which Run reads on the next rebuild.
		/// </summary>
		private void managmentToolBox_ViewChanged(ManagmentView obj)
		{
			ApplicationManager.Instance.ManagmentInfo.ViewExtinguishers = obj;
		}

		private void managmentToolBox_ZoomChanged(int obj)
		{
			ApplicationManager.Instance.ManagmentInfo.ZoomExtinguishers = obj;
		}

		private void managmentToolBox_ItemSelect(object sender, System.Collections.Generic.ICollection<Guid> itemGuids, bool mouseGesture)
		{
			// This form raises ExtiguisherZoneClick itself on a toolbox click, so it ignores its
			// own event rather than clearing and reselecting what was just picked.
			if (sender == this)
				return;
			// Guids with no node are dropped; the selection is cleared and replaced with the
			// remaining zones.
			var zones = itemGuids.Select(x => (CustomTreeNode)_controller.GetNode(this, x)).Where(x=>x!=null).ToList();
			managmentToolBox.ClearSelection();
			managmentToolBox.SelectItems(zones, false);
		}

		private void managmentToolBox_ItemLostFocus(object sender, System.Collections.Generic.ICollection<Guid> guids, bool focus)
		{
			managmentToolBox.ClearSelection();
		}

		void managmentToolBox_ItemMouseClick(System.Collections.Generic.ICollection<Guid> itemGuids)
		{
			Engine.Managment.ItemSelector.Instance.OnExtiguisherZoneClick(this, itemGuids, false);

            // Для обработчиков события ItemSelector.ExtiguisherZoneClick последним выбрали
            // объект в менеджере (ExtinguisherZoneForm). Отсюда:
            ApplicationManager.Instance.GetEventManager().LastSelectedManagmentConditionItemOwner = GetFormID();
        }

		private void managmentSweeper_Start(Guid obj)
		{
			managmentToolBox.ReDraw();
		}

		private void managmentSweeper_ItemEvent(Guid itemGuid, int param1, int param2, int param3, bool flag)
		{
			managmentToolBox.ReDraw();
		}

        public override Guid GetFormID()
        {
            return ID;
        }

		/// <summary>
		/// Acts only in the Segments layout; in any other layout the call does nothing.
		/// </summary>
		public void SetVisible(bool visible)
		{
			if (Common.Forms.FormManager.FormManager.Instance.CurrentLayout == FormLayout.Segments)
			{
				if (visible)
					Common.Forms.FormManager.FormManager.Instance.ShowForm(ID);
				else
					Common.Forms.FormManager.FormManager.Instance.HideForm(ID);
			}
		}

		/// <summary>
		/// On a switch to the Segments layout, checks each segment of the system node and stops at
		/// the first one with extinguisher zones; with three segments where only the second has
		/// zones, the loop ends there with true. With no system node, visibility is left unchanged;
		/// with no segments or no zones, the form is hidden.
		/// </summary>
		private void FormManager_Change_Layout(object sender, EventArgs e)
		{
			if (Common.Forms.FormManager.FormManager.Instance.CurrentLayout == FormLayout.Segments)
			{
				bool visibleItems = false;
				var systemNode = _controller.GetSystemTreeNode();
				if (systemNode == null)
					return;
				var segs = _controller.GetSegments(this, _controller.GetSystemTreeNode().Guid);
				foreach (var seg in segs)
				{
					visibleItems = _controller.GetExtinguisherZones(seg.Guid).Count > 0;
					if (visibleItems)
						break;
				}
				SetVisible(visibleItems);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			SuspendLayout();
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(313, 123);
			Name = "ExtinguisherZoneForm";
			Text = "ExtinguisherZoneForm";
			managmentToolBox = new ManagmentToolBox();
			// 
			// managmentToolBox
			// 
			managmentToolBox.AllowDrop = true;
			managmentToolBox.Dock = System.Windows.Forms.DockStyle.Fill;
			managmentToolBox.Location = new System.Drawing.Point(0, 0);
			managmentToolBox.Name = "managmentToolBox";
			managmentToolBox.Size = new System.Drawing.Size(284, 264);
			managmentToolBox.TabIndex = 0;
			// 
			// ExtinguisherZoneForm
			// 
			ClientSize = new System.Drawing.Size(284, 264);
			Controls.Add(managmentToolBox);
			Icon = (System.Drawing.Icon)ImageResources.ResourceManager.GetObject("ExtinguisherZone");
			Name = "ExtinguisherZoneForm";
			ResumeLayout(false);
		}
	}
}
