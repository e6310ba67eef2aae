/*
 * Shows relay-group management items in a ManagmentToolBox and keeps them in step with the
 * relay-group sweeper, the viewer segments and the shared ItemSelector. When the sweeper reports
 * new data, the toolbox is refilled, using the zoom and view stored in the shared ManagmentInfo.
 * The toolbox's zoom and view handlers write those same values back, so the next refill restores
 * what the user last chose. A click in the toolbox is broadcast as a relay-group click with this
 * form as the sender, and the form ignores that echo when it comes back. Segment changes, full
 * updates and sweeper item and start events redraw the items, while sweeper stop turns them off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telvanor.GUI.Common.Forms.FormManager;
using Core.Managment;
using DataManager;
using Engine;
using Engine.Managment;
using Localization;
using Core.tree;
using Telvanor.GUI.Management.Controls;
using Engine.Sweepers;

namespace Telvanor.GUI.Management.Forms
{
    public partial class RelayPartitionGroupsForm : RegisteredForm
    {
        public static readonly Guid FormId = new Guid("{4E5188AA-5C21-4392-ADDE-CCAB4CBD98CC}");
        private ManagmentToolBox controlBase;
        private readonly ManagmentSweeper managmentSweeper;

        public RelayPartitionGroupsForm()
        {
            // controlBase is created inside InitializeComponent, so this call must come before any
            // of the event wiring below that dereferences it.
            InitializeComponent();
            InitializeForm();
            // This picks the InitializeForm overload that takes a GUID collection, which
            // broadcasts the click. It is not the parameterless overload that sets titles.
            controlBase.ItemMouseClick += InitializeForm;
            controlBase.ZoomChanged += OnSelectorZoomChanged;
            controlBase.ViewChanged += OnSelectorViewChanged;
            ItemSelector.Instance.RelayGroupClick += UpdateSelectedNodes;
            ItemSelector.Instance.PartitionGroupClick += ClearManagmentSelected;
            ItemSelector.Instance.PartitionClick += ClearManagmentSelected;
            ItemSelector.Instance.ExtiguisherZoneClick += ClearManagmentSelected;
            ApplicationManager.Instance.GetViewerManager().ChangeSegmentState += OnApplicationManagerChangeSegmentState;
            ApplicationManager.Instance.GetViewerManager().FullUpdate += OnApplicationManagerUpdateFullUpdate;
            managmentSweeper =
                ApplicationManager.Instance.GetManagmentSweeper(SweeperType.RelayGroup);
            managmentSweeper.DataChange += OnManagmentSweeperDataChange;
            managmentSweeper.ItemEvent += OnManagmentSweeperItemEvent;
            managmentSweeper.Start += OnManagmentSweeperStart;
            // Sweeper stop goes straight to the toolbox's ItemsOff, with no handler in between.
            managmentSweeper.Stop += controlBase.ItemsOff;
        }

        private void InitializeForm()
        {
            Text = LocString.KeyToString("MANAGMENTBASE");
            TabText = LocString.KeyToString("MANAGMENTBASE");
            controlBase.Title = LocString.KeyToString("MANAGMENTBASE");
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // The localized titles are set again once the control exists, on top of the
            // constructor call.
            InitializeForm();
        }

        private void OnManagmentSweeperDataChange(ManagmentDictionary data, BaseManagmentInfo info)
        {
            // Data that arrives while the model is in any state other than Managment is dropped,
            // and the toolbox keeps its previous content.
            if (ApplicationManager.Instance.GetDataModel().GetState() != DataModelStatus.Managment)
            {
                return;
            }
            // The toolbox is cleared, then view and zoom are restored from the shared info, then
            // the new data is filled in.
            controlBase.Clear();
            int zoom = info.ZoomGroupRelay;
            controlBase.View = info.ViewGroupRelay;
            controlBase.Zoom = zoom;
            controlBase.FillData(data);
        }

        private void OnApplicationManagerChangeSegmentState(object sender, ViewSegmentEventArgs e)
        {
            // The event arguments are not used; every segment the viewer currently shows is
            // redrawn.
            controlBase.DrawItems(ApplicationManager.Instance.GetViewerManager().GetShowingSegments());
        }

        private void OnApplicationManagerUpdateFullUpdate(IEnumerable<Guid> segmentsNumber)
        {
            controlBase.DrawItems(segmentsNumber);
        }

        private void UpdateSelectedNodes(object sender, ICollection<Guid> selectedNodes, bool isMultiSelect)
        {
            // The form's own broadcast from InitializeForm(selectedNodes) returns here with sender
            // equal to this, and is skipped so the user's click is not applied twice.
            if (sender == this)
            {
                return;
            }
            // GUIDs for which GetNode returns null are dropped, so unknown items are left out of
            // the selection.
            List<CustomTreeNode> nodes = selectedNodes.Select(a => GetNode(a)).Where(o => o != null).ToList();
            controlBase.ClearSelection();
            controlBase.SelectItems(nodes, false);

        }

        /// <summary>
        /// A click on a partition group, partition or extinguisher zone elsewhere clears any
        /// relay-group selection here.
        /// </summary>
        private void ClearManagmentSelected(object sender, ICollection<Guid> selectedNodes, bool isMultiSelect)
        {
            controlBase.ClearSelection();
        }
        private void InitializeForm(ICollection<Guid> selectedNodes)
        {
            ItemSelector.Instance.OnRelayGroupClick(this, selectedNodes, false);
            // Records this form as the owner of the last selected management condition item.
            ApplicationManager.Instance.GetEventManager().LastSelectedManagmentConditionItemOwner = this.GetFormID();
        }
        public override Guid GetFormID()
        {
            return FormId;
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.controlBase = new ManagmentToolBox();
            this.SuspendLayout();
            // 
            // controlBase
            // 
            this.controlBase.AllowDrop = true;
            this.controlBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controlBase.Location = new System.Drawing.Point(0, 0);
            this.controlBase.Name = "controlBase";
            this.controlBase.Size = new System.Drawing.Size(284, 264);
            this.controlBase.TabIndex = 0;
            // 
            // RelayPartitionGroupsForm
            // 
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.Controls.Add(this.controlBase);
            this.Icon = ImageResources.ResourceManager.GetObject(
                "Telvanor11v3_256colors") as Icon;
            this.Name = "RelayPartitionGroupsForm";
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Static because it only writes to shared state; OnManagmentSweeperDataChange reads the
        /// value back on the next refill.
        /// </summary>
        private static void OnSelectorZoomChanged(int zoom)
        {
            ApplicationManager.Instance.ManagmentInfo.ZoomGroupRelay = zoom;
        }

        private static void OnSelectorViewChanged(ManagmentView view)
        {
            ApplicationManager.Instance.ManagmentInfo.ViewGroupRelay = view;
        }

        /// <summary>
        /// All event arguments are ignored and the whole toolbox is redrawn.
        /// </summary>
        private void OnManagmentSweeperItemEvent(Guid segmentguid, int zoom, int transparency, int Priority, Boolean state)
        {
            controlBase.ReDraw();
        }

        private void OnManagmentSweeperStart(Guid segmentguid)
        {
            controlBase.ReDraw();
        }
    }
}
