/*
 * Shows partition groups in a docked management toolbox and keeps its selection in step with the
 * other management views. Clicks in the toolbox are broadcast through ItemSelector. Partition,
 * relay group and extinguisher zone clicks from other views are turned into partition group
 * selections. Notifications from the PartitionGroup sweeper rebuild or redraw the toolbox. Zoom
 * and view changes are written to ApplicationManager's ManagmentInfo.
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
    public class ManagmentPartitionGroupsForm : RegisteredForm
    {
        /// <summary>
        /// Fixed identity of this form; GetFormID returns it, and it is recorded as the owner of
        /// the last management selection.
        /// </summary>
        public static readonly Guid ID = new Guid("8B4D1B57-3B6C-4553-B0E8-03BFB7627923");

        private readonly ManagmentSweeper _managmentSweeper;

		
        private Controls.ManagmentToolBox _managmentToolBox;
        
        /// <summary>
        /// Becomes true after OnDataChange fills the toolbox and is never reset here; it gates
        /// group selection and picks the partition-to-group lookup in OnPartitionClick.
        /// </summary>
        private bool mMode;
        

        public ManagmentPartitionGroupsForm()
        {
            InitializeComponent();
            OnCulture();
				
            _managmentToolBox.ItemMouseClick += OnItemsClick;
			
            _managmentToolBox.ZoomChanged += OnSetZoom;
            _managmentToolBox.ViewChanged += OnSetView;

            // Relay group and extinguisher zone clicks share OnPartitionClick; there only
            // LonPartitionTreeNode results add items, so other nodes just clear the selection.
            ItemSelector.Instance.PartitionGroupClick += OnPartitionGroupClick;
            ItemSelector.Instance.PartitionClick += OnPartitionClick;
            ItemSelector.Instance.RelayGroupClick += OnPartitionClick;
            ItemSelector.Instance.ExtiguisherZoneClick += OnPartitionClick;

            _managmentSweeper = ApplicationManager.Instance.GetManagmentSweeper(SweeperType.PartitionGroup);
            _managmentSweeper.DataChange += OnDataChange;
            _managmentSweeper.ItemEvent += OnItemEvent;
            _managmentSweeper.Start += OnStart;
            _managmentSweeper.Stop += _managmentToolBox.ItemsOff;
        }

        private void OnCulture()
        {
            Text = LocString.KeyToString(Keys.ControllerGroupWindowCaption);
            TabText = LocString.KeyToString(Keys.ControllerGroupWindowCaption);
            _managmentToolBox.Title = LocString.KeyToString(Keys.ControllerGroupWindowCaption);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            OnCulture();
        }

        private void OnDataChange(ManagmentDictionary managmentDictionary, BaseManagmentInfo baseManagementInfo)
        {
            // Clears first, then applies view and zoom before filling, so items from an earlier
            // dictionary never remain.
            _managmentToolBox.Clear();

			int zoom = baseManagementInfo.ZoomGroupPartitions;
	        _managmentToolBox.View = baseManagementInfo.ViewGroupPartitions;
	        _managmentToolBox.Zoom = zoom;

	        _managmentToolBox.FillData(managmentDictionary);

            // Draws the system tree node only if the controller has one.
            if (_managmentToolBox.Controller.GetSystemTreeNode()!= null)
	        {
				_managmentToolBox.DrawItems(new List<Guid>{_managmentToolBox.Controller.GetSystemTreeNode().Guid});
	        }


			mMode = true;
		}

        private void OnItemEvent(Guid guid, int partNumber, int condition, int subsystem, bool ison)
        {
            _managmentToolBox.ReDraw();
        }

        private void OnStart(Guid guid)
        {
            _managmentToolBox.ReDraw();
        }

        private void OnPartitionGroupClick(object sender, ICollection<Guid> guid, bool simple)
        {
            // Ignores the echo of this form's own broadcast from OnItemsClick, which would
            // otherwise clear the selection just made.
            if (sender == this)
                return;

            _managmentToolBox.ClearSelection();
            
            // Before the first data change the selection is cleared but nothing new is selected.
            if (!mMode)
                return;

			// Keeps only nodes that are GlobalPartitionGroupTreeNode, so failed lookups and other
			// node kinds drop out.
			_managmentToolBox.SelectItems(
				guid.Select(a => _managmentToolBox.Controller.GetNode(this, a))
					.Where(cn => cn is GlobalPartitionGroupTreeNode)
					.ToList(), mMode);
        }

        private void OnItemsClick(ICollection<Guid> guids)
        {
			ItemSelector.Instance.OnPartitionGroupClick(this, guids, false);
			ApplicationManager.Instance.GetEventManager().LastSelectedManagmentConditionItemOwner = GetFormID();
        }

        private void OnPartitionClick(object sender, ICollection<Guid> guid, bool simple)
        {
            if (sender == this)
                return;

            _managmentToolBox.ClearSelection();

			List<CustomTreeNode> items = new List<CustomTreeNode>();
			foreach (Guid id in guid)
			{
				CustomTreeNode node = _managmentToolBox.Controller.GetNode(this, id);
				if (node != null)
				{

					if (node is LonPartitionTreeNode)
					{
						// The global group lookup is used once data has loaded, the plain lookup
						// before that; the groups returned for each partition are appended without
						// removing duplicates.
						if (mMode)
						{
							items.AddRange(_managmentToolBox.Controller.
									GetGlobalPartitionGroupsByPartitionNode((LonPartitionTreeNode)node));
						}
						else
						{
							items.AddRange(_managmentToolBox.Controller.
									GetPartitionGroupsByPartitionNode((LonPartitionTreeNode)node));
						}
					}
				}
			}
			_managmentToolBox.SelectItems(items, mMode);
        }

        private static void OnSetZoom(int zoom)
        {
            // Stored under ZoomGroupPartitions, the property OnDataChange reads from the info it
            // is given.
            ApplicationManager.Instance.ManagmentInfo.ZoomGroupPartitions = zoom;
        }

        private static void OnSetView(ManagmentView managmentView)
        {
            ApplicationManager.Instance.ManagmentInfo.ViewGroupPartitions = managmentView;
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
            // ManagmentPartitionGroupsForm
            // 
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.Controls.Add(this._managmentToolBox);
            this.Icon = ((System.Drawing.Icon)(ImageResources.ResourceManager.GetObject("BackControllerGroupViewer")));
            this.Name = "ManagmentPartitionGroupsForm";
            this.ResumeLayout(false);

        }

        #endregion

    }
}
