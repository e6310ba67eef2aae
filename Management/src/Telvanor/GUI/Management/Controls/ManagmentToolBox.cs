/*
 * Shows the automation items of one or more segments as cells on a DataToolBoxPanel, one group per
 * segment, with captions drawn above the groups when more than one segment is shown. FillData and
 * DrawItems pass segment guids to PrepareUse, which drops the old subscriptions, lays each group
 * out at a growing vertical offset, and finds free cells for items that have no stored position.
 * Drags and zoom changes write each position back to its PositionatingTreeNode relative to its
 * group offset, then touch the configuration checker. A click reports the selected node ids and
 * sends the item status to the event manager, and selectedObject lets later ReDraw and Event calls
 * refresh that status.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using Telvanor.GUI.Common.Forms;
using Telvanor.GUI.Management.Controls.TreeStates;
using Telvanor.GUI.Management.Forms;
using Telvanor.GUI.Management.MenuBuilders;
using Core.ConfigCreation;
using Core.Commands;
using Core.Common;
using Core.Managment;
using Core.tree;
using DataManager;
using Engine;
using Engine.Controls.Actions;
using Engine.Utils.TextGenerators;
using Engine.Sweepers;
using ToolBoxControls;

namespace Telvanor.GUI.Management.Controls
{
    /// <summary>
    /// Панель инструментов для режима автоматики.
    /// </summary>
    public partial class ManagmentToolBox : ToolBoxContainer
    {
        /// <summary>
        /// Наименование.
        /// </summary>
        private string title;
        /// <summary>
        /// Fetched once when the control is built and then used for every node lookup by guid.
        /// </summary>
        internal readonly DataController Controller = ApplicationManager.Instance.GetDataController();
        /// <summary>
        /// Обработчик нажатия на элемент.
        /// </summary>
        public Action<ICollection<Guid>> ItemMouseClick;

        /// <summary>
        /// Replaced as a whole by FillData and Clear; PrepareUse and the status refreshes read
        /// segment items from it.
        /// </summary>
        ManagmentDictionary items = new ManagmentDictionary();

        /// <summary>
        /// The last clicked item whose status went to the event manager. OnLeave and PrepareUse set
        /// it back to null, and ReDraw and Event refresh the status only while it is set.
        /// </summary>
        private ManagmentDataItem selectedObject;
        /// <summary>
        /// Raised with the new zoom, after the stored positions have been rescaled.
        /// </summary>
        public Action<int> ZoomChanged;
        public Action<ManagmentView> ViewChanged;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ManagmentToolBox()
        {
            // Sets the panel colour and name and adds the Enter handler before the panel callbacks
            // below are wired.
            InitializeComponent();

            // Double click opens the item card, a click reports the selection, and a drag saves
            // the new positions.
            DoubleClickObject += OnDoubleClickObject;

            ClickObject += ItemOnMouseClick;
            MoveObject += UpdateGroupElement;

            toolBoxPanel.ZoomChanged += ToolBoxPanelOnZoomChanged;
            toolBoxPanel.ViewChanged += ToolBoxPanelOnViewChanged;
            DataToolBoxPanel dataToolBoxPanel = toolBoxPanel;
            // Group captions are drawn before the panel paints its cells, and again on scroll and
            // mouse wheel, because those give no paint arguments.
            dataToolBoxPanel.BeforePaint += DataToolBoxPanelOnBeforePaint;
            toolBoxPanel.Scroll += DataToolBoxPanelOnScroll;
            // Grid alignment is switched on and its menu item hidden, so the user cannot turn it
            // off.
            toolBoxPanel.alignToGridMenuItem.Checked = true;
            toolBoxPanel.alignToGridMenuItem.Visible = false;

            // Double buffering with all painting in WM_PAINT cuts flicker when the headers are
            // redrawn.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            toolBoxPanel.BackColor = Color.FromArgb(225, 225, 225);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            Name = StringLookup.Get(1286850888);
            Enter += ManagmentToolBoxOnEnter;
            ResumeLayout(false);
        }


        /// <summary>
        /// Наименование.
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        /// <summary>
        /// Уровень увеличения/уменьшения.
        /// </summary>
        public int Zoom
        {
            get
            {
                // Zoom is the cell width itself, so reading it after a zoom change gives the new
                // width.
                return toolBoxPanel.CellWidth;
            }
            set
            {
                toolBoxPanel.SetNewWidth(value, true);
            }
        }

        /// <summary>
        /// Отображение элемента.
        /// </summary>
        public ManagmentView View
        {
            get
            {
                // The panel stores the view as an int, so the enum is cast both ways.
                return (ManagmentView) toolBoxPanel.View;
            }
            set
            {
                toolBoxPanel.View = (int) value;
            }
        }

        /// <summary>
        /// Выбрать элемент.
        /// </summary>
        public void SelectItems(List<CustomTreeNode> list, bool systemGuid)
        {
            CustomTreeNode node;
            List<IDataPanelObject> items = new List<IDataPanelObject>();
            foreach(var obj in list)
            {
                node = obj;
                // systemGuid chooses whether the node's system guid or its segment guid is the
                // dictionary key. Nodes with no item under that key and number are skipped, so an
                // empty list clears the selection.
                var guid = systemGuid ? node.SystemGuid : node.SegmentGuid;
                var item = this.items.GetManagment(guid,node.Info.Number);
                if (item != null)
                {
                    var newItem = new ManagmentDataItem(item);
                    items.Add(newItem);
                }
            }

            toolBoxPanel.SelectItems(items);
        }
        /// <summary>
        /// Set toolbox panel context menu.
        /// </summary>
        static ContextMenuStrip CreateToolboxContextMenu(ICollection<CustomTreeNode> items)
        {
            // Builds the menu from the ManagmentMenuBuilder actions for the nodes, each node
            // paired with its segment guid. Only IContextMenuStripItem actions become buttons and
            // separators are added as they are; other action types are dropped.
            var contextMenu = new ContextMenuStrip();
            var builder = new ManagmentMenuBuilder();
            var arr = new List<PairNodes>();
            foreach (var node in items)
                arr.Add(new PairNodes(node, node.SegmentGuid));

            var arr2 = builder.GetActions(arr);
            foreach (var pair in arr2)
            {
                if (pair is IContextMenuStripItem)
                {
                    ToolStripItem button = ContextMenuStripBuilder.CreateToolStripButton(pair);
                    contextMenu.Items.Add(button);
                }

                if (pair is ToolStripSeparator)
                    contextMenu.Items.Add(pair);
            }

            // A closing separator is added only to a non-empty menu, so the default items merged
            // in afterwards sit apart from the item actions.
            if (contextMenu.Items.Count > 0)
                contextMenu.Items.Add(new ToolStripSeparator());
            return contextMenu;
        }

        private void SetContextMenuStrip()
        {
            ManagmentDataItem tbo;
            
            var nodes = new List<CustomTreeNode>();
            // Objects that are not ManagmentDataItem, and items whose node the controller cannot
            // find, are left out of the menu.
            foreach (var item in toolBoxPanel.SelectedObjects)
            {
                tbo = item as ManagmentDataItem;
                if (tbo == null)
                    continue;

                var node = ApplicationManager.Instance.GetDataController().GetNode(this, tbo.Managment.NodeId);
                if (node != null)
                    nodes.Add(node);
            }

            var contextMenu = CreateToolboxContextMenu(nodes);

            ToolStripManager.RevertMerge(toolBoxPanel.ContextMenuStrip); // отменить merge контекстного меню по умолчанию, чтобы избежать дублирования элементов
            ToolStripManager.Merge(toolBoxPanel.defaultContextMenu, contextMenu); // пересоздать merge с текущим контекстным меню
            // The merged menu is assigned last, so the next call's RevertMerge undoes this same
            // menu.
            toolBoxPanel.ContextMenuStrip = contextMenu;
        }

        /// <summary>
        /// Sends the node ids of every selected item, not only the clicked one. The status goes
        /// out, and selectedObject is set, only when the event manager has a
        /// SetManagmentConditionItem handler. The context menu is rebuilt on each click.
        /// </summary>
        void ItemOnMouseClick(IDataPanelObject dataObject)
        {
            var tbo = dataObject as ManagmentDataItem;
            if (tbo == null)
                return;

            if (tbo.Managment == null)
                return;

            if (ItemMouseClick != null)
            {
                var managmentItems = new List<Guid>();
                foreach (var item in toolBoxPanel.SelectedObjects)
                {
                    var mto = item as ManagmentDataItem;
                    if (mto != null)
                        managmentItems.Add(mto.Managment.NodeId);
                }
                
                ItemMouseClick(managmentItems);
            }

            if (ApplicationManager.Instance.GetEventManager().SetManagmentConditionItem != null)
            {
                ApplicationManager.Instance.GetEventManager().SetManagmentConditionItem(tbo.Managment.GetStatusObject());
                selectedObject = tbo;
            }
                

            SetContextMenuStrip();
        }

        private void SignalDelete(Guid guid)
        {
            // Asks the viewer manager to remove the segment with this guid, passing this control
            // as the sender.
            ViewerManager sm = ApplicationManager.Instance.GetViewerManager();
            sm.RemoveSegment(this, guid);
        }


        /// <summary>
        /// Изменился уровень увелиения/уменьшения.
        /// </summary>
        private void ToolBoxPanelOnZoomChanged(ZoomDataEventArgs e)
        {
            // Positions are rescaled only when ZoomChanged has a subscriber.
            if (ZoomChanged != null)
            {
                // Scale factor for RefreshLocation: cell height over new zoom, for example 40 / 80
                // = 0.5.
                var newh = (double)toolBoxPanel.CellHeight / e.NewZoom;

                // Items the panel moved during the zoom take their new location directly. Their
                // guids are recorded so the second loop does not rescale them again.
                var paintedItems = new List<Guid>();
                foreach (MovingDataPanelObject item in e.Items)
                {
                    var tbo = item.DataObject as ManagmentDataItem;
                    if (tbo == null)
                        continue;

                    if (tbo.Managment != null)
                    {
                        var node = Controller.GetNode(this, tbo.Managment.NodeId);
                        var posNode = node as PositionatingTreeNode;
                        if (posNode != null)
                        {
                            var s = node as PositionatingTreeNode;
                            if (s != null)
                            {
                                paintedItems.Add(node.Guid);
                                var segment = s.SegmentGuid;
                                // An item with no segment guid is grouped under its system guid,
                                // the same fallback ReDraw uses.
                                if (segment == Guid.Empty)
                                    segment = s.SystemGuid;
                                // Stored top is relative to the group, so other groups can change
                                // height without moving it. For example, location Y 260 with group
                                // offset 200 stores 60.
                                s.top = item.Location.Y - toolBoxPanel.Groups[segment].Offset;
                                s.left = item.Location.X;

                                ApplicationManager.Instance.GetConfigurationCheker().Touch();
                            }
                        }
                    }
                }
                // Every other item is rescaled from its stored left and top, using the old and new
                // zoom.
                foreach (BaseManagment managment in items.Items)
                {
                    var node = Controller.GetNode(this, managment.NodeId);
                    if (!paintedItems.Contains(node.Guid))
                    {
                        var posNode = node as PositionatingTreeNode;
                        if (posNode != null)
                        {
                            var p = Engine.Utils.ToolBoxUtils.RefreshLocation(
                                new Point(posNode.left,posNode.top),
                                e.LastZoom,
                                e.NewZoom,
                                toolBoxPanel.CellHeight,
                                newh);
                            posNode.top = p.Y;
                            posNode.left = p.X;
                        }
                    }
                }
                ZoomChanged(e.NewZoom);
                // In DRAW mode the configuration is marked changed even when no item was moved.
                if (ConfigModeSingle.GetMode() == Mode.DRAW)
                    ApplicationManager.Instance.GetConfigurationCheker().Touch();
            }
        }
        
        private void ToolBoxPanelOnViewChanged(int newView)
        {
            if (ViewChanged != null)
                ViewChanged((ManagmentView)newView);
        }



        public override void ReDraw()
        {
            // Refreshes the condition display only when the last selected condition item belongs
            // to this form. The item is fetched again from the dictionary by key and number, so
            // the status comes from the current object.
            base.ReDraw();

            if (selectedObject != null && ParentForm != null)
            {
                if (ApplicationManager.Instance.GetEventManager().LastSelectedManagmentConditionItemOwner ==
                    ((Common.Forms.FormManager.RegisteredForm)ParentForm).GetFormID())
                {
                    var node = selectedObject.Managment.Info.Owner.SegmentGuid;
                    if (node == Guid.Empty)
                        node = selectedObject.Managment.Info.Owner.SystemGuid;
                    var managment = items.GetManagment(node, selectedObject.Managment.Number);
                    if (managment != null)
                        ApplicationManager.Instance.GetEventManager().ReDrawManagmentConditionItem(
                            managment.GetStatusObject());
                }
            }
        }

        /// <summary>
        /// Refreshes the status only when segment guid and index match the selected item. It
        /// redraws in every case.
        /// </summary>
        public void Event(Guid segmentGuid, int index, int sensor, int code, bool restore)
        {
            if (selectedObject != null)
                if (selectedObject.Managment.Info.Owner.SegmentGuid == segmentGuid && index == selectedObject.Managment.Number)
                {
                    var managment = items.GetManagment(segmentGuid, index);
                    if (managment != null)
                        ApplicationManager.Instance.GetEventManager().SetManagmentConditionItem(managment.GetStatusObject());
                }
            
            ReDraw();
        }

        /// <summary>
        /// Unsubscribes ReDraw from each current item before the panel is cleared, so the old items
        /// stop asking for redraws.
        /// </summary>
        private void RemoveItemChanges()
        {
            foreach (var item in items.Items)
            {
                item.Change -= ReDraw;
            }
            toolBoxPanel.Groups.Clear();
            toolBoxPanel.Clear();
        }

        public void Clear()
        {
            RemoveItemChanges();
            // The dictionary is replaced only after RemoveItemChanges has gone through the old
            // one; in the reverse order the old items would stay subscribed.
            items = new ManagmentDictionary();
        }

        /// <summary>
        /// Disables each item of the segment, then redraws once.
        /// </summary>
        public void ItemsOff(Guid segmentGuid)
        {
            foreach (BaseManagment item in items.GetSegmentItems(segmentGuid))
            {
                item.Disable();
            }
            ReDraw();
        }

        /// <summary>
        /// For each group, blanks the caption band above the group offset, with scroll applied,
        /// then draws the node text and a rule. For example, offset 220, caption 20 and scroll 50
        /// give a band at y = 150.
        /// </summary>
        void DrawGroupHeaders(Graphics g)
        {
            BaseListenerManager listenerManager = ApplicationManager.Instance.GetListenerManager();
            StartupManager startupManager = ApplicationManager.Instance.GetEventStartupManager();
            Font font = new Font(string.Empty, Font.Size, FontStyle.Regular);
            StringFormat sf = new StringFormat { LineAlignment = StringAlignment.Far, Alignment = StringAlignment.Near };
            foreach (var item in toolBoxPanel.Groups)
            {
                var rectangle = new Rectangle(0, item.Value.Offset - toolBoxPanel.GroupCaptionHeight - toolBoxPanel.VerticalScroll.Value, 200 + toolBoxPanel.HorizontalScroll.Value, toolBoxPanel.GroupCaptionHeight);
                g.FillRectangle(new SolidBrush(toolBoxPanel.BackColor), rectangle);
                var node = Controller.GetNode(this, item.Key);
                if (node!=null)
                {
                    var text = TextDecorator.Run(node);
                    Pen linePen = new Pen(Color.LightSteelBlue);
                    Brush textBrush = new SolidBrush(SystemColors.HotTrack);
                    // A group is greyed when its key is not among the listener items. When a
                    // startup manager exists, this happens only once it has started.
                    if (startupManager != null)
                    {
                        if (startupManager.IsStarted() && !listenerManager.GetItems().Contains(item.Key))
                        {
                            linePen = Pens.LightGray;
                            textBrush = Brushes.Gray;
                        }
                    }
                    else
                    {
                        if (!listenerManager.GetItems().Contains(item.Key))
                        {
                            linePen = Pens.LightGray;
                            textBrush = Brushes.Gray;
                        }
                    }
                    Rectangle rec = new Rectangle(12, item.Value.Offset - toolBoxPanel.GroupCaptionHeight - toolBoxPanel.VerticalScroll.Value, 200, toolBoxPanel.GroupCaptionHeight);
                    g.DrawString(text, font, textBrush, rec, sf);
                    var size = g.MeasureString(text, font, rec.Width, sf);
                    // The rule runs from the end of the text to the right edge of all cells, less
                    // scroll and 12. It always reaches at least 30 px past the text: text width
                    // 100 gives right = 142, and cells 400 wide with no scroll give 388.
                    int right = 12 + (int)size.Width + 30;
                    int rightAll = toolBoxPanel.GetAllCellsWidth() - toolBoxPanel.HorizontalScroll.Value - 12;
                    rightAll = Math.Max(right, rightAll);
                    // Drawn 7 px above the group offset, so it falls inside the caption band.
                    g.DrawLine(linePen, 12 + size.Width, item.Value.Offset - toolBoxPanel.VerticalScroll.Value - 7, rightAll, item.Value.Offset - toolBoxPanel.VerticalScroll.Value - 7);
                }
            }
        }
        void DataToolBoxPanelOnBeforePaint(object sender, PaintEventArgs paintEventArgs)
        {
            DrawGroupHeaders(paintEventArgs.Graphics);
        }
        void DataToolBoxPanelOnScroll(object sender, ScrollEventArgs scrollEventArgs)
        {
            // Scroll gives no Graphics, so headers are drawn on one created from the panel.
            DrawGroupHeaders(toolBoxPanel.CreateGraphics());
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            DrawGroupHeaders(toolBoxPanel.CreateGraphics());
        }

        /// <summary>
        /// Lays out all groups. With several segments, moving is disabled and captions are 20 px;
        /// with one segment, moving is allowed and there is no caption.
        /// </summary>
        private void PrepareUse(IEnumerable<Guid> segmentGuids, bool isShowNodes)
        {
            selectedObject = null;
            RemoveItemChanges();

            if (segmentGuids.Count() > 1)
            {
                toolBoxPanel.MoveEnabled = false;
                toolBoxPanel.GroupCaptionHeight = 20;
            }
            else
            {
                toolBoxPanel.MoveEnabled = true;
                toolBoxPanel.GroupCaptionHeight = 0;
            }
            // groupHeader is the panel Y at which the current group starts; it grows after each
            // non-empty group.
            int groupHeader = toolBoxPanel.GroupCaptionHeight;

            int groupIndex = 0;
            foreach (Guid segmentGuid in segmentGuids)
            {
                groupIndex++;
                int groupElement = 0;
                List<ManagmentPlacement> emptyItems = new List<ManagmentPlacement>();
                IEnumerable<BaseManagment> items = this.items.GetSegmentItems(segmentGuid);
                // Only segments that have items get a group, so empty segments take no space and
                // no caption.
                if (items.Any())
                    toolBoxPanel.Groups.Add(segmentGuid, new GruopOffset(groupIndex,groupHeader));
                foreach (BaseManagment managment in items)
                {
                    var node = Controller.GetNode(null, managment.NodeId);
                    var posNode = node as PositionatingTreeNode;
                    if (posNode != null)
                    {
                        // Items at (-1, -1) are put aside for automatic placement. When
                        // isShowNodes is false, every item is placed that way and stored positions
                        // are ignored.
                        if ((posNode.top == -1 && posNode.left == -1) || !isShowNodes)
                        {
                            emptyItems.Add(new ManagmentPlacement(managment, posNode));
                            continue;
                        }
                        
                        // Stored top is relative to the group, so the group start is added to get
                        // the panel position.
                        int top = posNode.top + groupHeader;
                        var item = new DataPanelItem(new ManagmentDataItem(managment), new Point(posNode.left, top), View == ManagmentView.VIEW_TIMETABLE, segmentGuid);
                        AddItem(item);
                        // Tracks the lowest top in the group, which sets where the next group
                        // begins.
                        groupElement = Math.Max(groupElement, top);
                    }

                    // Removed again by RemoveItemChanges on the next layout or Clear.
                    managment.Change += ReDraw;
                }

                // head is the caption height times the groups added so far. For example, two
                // groups with 20 px captions and groupHeader 180 give head 40, justifyHeader 140
                // and a first search point of (-1, 140).
                int head = toolBoxPanel.GroupCaptionHeight * toolBoxPanel.Groups.Count;
                int justifyHeader = groupHeader - head;
                var lastLocation = new Point(-1, justifyHeader);
                foreach (ManagmentPlacement setEmptyItem in emptyItems)
                {
                    var item = new DataPanelItem(new ManagmentDataItem(setEmptyItem.GetManagment()), new Point(setEmptyItem.GetNode().left, setEmptyItem.GetNode().top + groupHeader), View == ManagmentView.VIEW_TIMETABLE, segmentGuid);
                    
                    // Each search starts from the last placed point, so the free cells fill in
                    // order.
                    var newPoint = toolBoxPanel.GetEmptyLocation(lastLocation, item);
                    setEmptyItem.GetNode().top = newPoint.Y - justifyHeader;
                    setEmptyItem.GetNode().left = newPoint.X;
                    lastLocation = newPoint;
                    item.Location = new Point(newPoint.X, newPoint.Y + head);
                    AddItem(item);
                    groupElement = Math.Max(groupElement, setEmptyItem.GetNode().top + groupHeader);
                    setEmptyItem.GetManagment().Change += ReDraw;

                }

                // The next group starts one cell height plus 20 px below the lowest top. For
                // example, top 300 with cell height 40 gives 360.
                if (items.Any())
                    groupHeader = groupElement + toolBoxPanel.CellHeight + 20;
            }
            ReDraw();
            // Cells are initialised only after every item of every group has been added.
            toolBoxPanel.InitializeCells();
        }

        /// <summary>
        /// Заполнение панели инструментов данными.
        /// </summary>
        public void DrawItems(IEnumerable<Guid> segmentGuids)
        {
            // Groups appear in the order of their nodes' Number.
            var guids = segmentGuids.OrderBy(GetIndex);
            PrepareUse(guids, true);
        }
        /// <summary>
        /// Заполнение панели инструментов данными.
        /// </summary>
        public void FillData(ManagmentDictionary data)
        {
            // Until the data model is Ready, the call does nothing and the current items stay.
            if (ApplicationManager.Instance.GetDataModel().GetState() != DataModelStatus.Ready)
                return;

            items = data;

            ICollection<Guid> guids = new List<Guid>();
            // The segments shown are those of the current user, in the controller's order; they
            // are not sorted as in DrawItems.
            foreach (var guid in Controller.GetSegmentsForUser(this, Telvanor.Configuration.Configuration.Instance.CurrentUser.GetUserGuid()))
            {
                guids.Add(guid);
            }
            PrepareUse(guids, true);
        }

        /// <summary>
        /// After a drag, turns each moved item's panel Y into a top relative to its group offset.
        /// The configuration is touched only when top or left really changed, for example Y 260 at
        /// offset 200 giving top 60.
        /// </summary>
        private void UpdateGroupElement(ICollection<MovingDataPanelObject> items)
        {
            MovingDataPanelObject dataObject;
            CustomTreeNode node = null;
            PositionatingTreeNode posNode;
            int newOffset;
            foreach (var item in items)
            {
                dataObject = item;
                var n = Controller.GetNode(this, dataObject.DataObject.GetGuid());
                node = n;
                posNode = node as PositionatingTreeNode;
                if (posNode == null)
                    continue;

                newOffset = toolBoxPanel.Groups[dataObject.GetGroupGuid()].Offset;
                var location = dataObject.Location;
                int up = location.Y - newOffset;
                if (up != posNode.top || posNode.left != dataObject.Location.X)
                {
                    posNode.top = up;
                    posNode.left = dataObject.Location.X;
                    ApplicationManager.Instance.GetConfigurationCheker().Touch();
                }
            }
        }

        /// <summary>
        /// Клик по элементу.
        /// </summary>
        private static void OnDoubleClickObject(IDataPanelObject dataObject)
        {
            ManagmentDataItem managmentObject = dataObject as ManagmentDataItem;
            if (managmentObject == null)
                return;

            if (managmentObject.Managment == null)
                return;
            // In ARM_PTK the tree information card is shown, otherwise ManagmentItemCard. The form
            // is disposed in finally, even if SetObject or the dialog throws.
            BaseManagmentItemCard form = ApplicationManager.Instance.ApplicationType == ApplicationType.ARM_PTK ? (BaseManagmentItemCard)new ManagmentItemTreeInformation() : new ManagmentItemCard();
            try
            {
                form.SetObject(managmentObject.Managment.NodeId, managmentObject.Managment.IsShowAutoUpdate());
                form.ShowDialog();
            }
            finally
            {
                form.Dispose();
            }
        }

        protected override void OnLeave(EventArgs e)
        {
            // Clearing the selection stops ReDraw and Event from refreshing a status after focus
            // leaves.
            selectedObject = null;
            base.OnLeave(e);
        }

        void ManagmentToolBoxOnEnter(object sender, EventArgs e)
        {
            // Rebuilds the menu for the current selection each time the control gets focus.
            SetContextMenuStrip();
        }

        private int GetIndex(Guid guid)
        {
            // Sort key for DrawItems: the Number of the segment's node.
            return Controller.GetNode(this, guid).Info.Number;
        }

        private sealed partial class ManagmentPlacement
        {
            /// <summary>
            /// Holds an item and its node while its placement waits; the node's left and top are
            /// rewritten once a free cell is found.
            /// </summary>
            private readonly BaseManagment _managment;
            private readonly PositionatingTreeNode _node;

            public ManagmentPlacement(BaseManagment managment, PositionatingTreeNode node)
            {
                _managment = managment;
                _node = node;
            }
        }
    }
}
