/*
 * Hosts a TreeViewAdv in the base class's tool strip container, with a tool strip for
 * expand/collapse, two view-mode toggles and a case-insensitive text search over node text. The
 * constructor wraps a CommonTreeModel in a SortedTreeModel ordered by AddressSorter, takes the
 * shared data controller and data model from ApplicationManager and then wires events. The toggle
 * buttons and SetDetailView lead to ChangeDetailView, which remembers the selected node's guid,
 * rebuilds the tree through TreeUpdate and reselects that node. The data model's NodeSelect and
 * NodeChangeView events only repaint the tree. Both search directions share a cursor index and the
 * last query, so switching direction continues from the current match. Subclasses change behaviour
 * through the virtual hooks such as NeedDetalization, SetVisitor and NeedAditionalNodeDrawing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DataManager;
using DataManager.Events;
using LIBx = Crad.Windows.Forms.Actions.Action;
using CUIx = Crad.Windows.Forms.Actions.ActionList;
using System.Linq;
using Engine.Properties;
using Localization;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Telvanor.Configuration;


namespace Engine.Controls.Common
{
    /// <summary>
    /// Basic container for treeview with attached toolstrip and treeview control itself.
    /// </summary>
    [ToolboxItem(true)]
    public partial class TreeContainerControl : MenuContainerControl
    {
        #region Fields

        /// <summary>
        /// Query used by the last stepwise search. When the text box differs from it, the next
        /// search restarts from the end of the node list instead of continuing.
        /// </summary>
        private string tmpfind = string.Empty;

        /// <summary>
        /// Cursor into the flat AllNodes list, shared by both search handlers. The backward search
        /// restarts at Count and the forward search at -1.
        /// </summary>
        private int num = 0;

        protected readonly IDataModel dataModel;

        protected readonly DataController dataController;

        /// <summary>
        /// The unsorted model that the tree views through a SortedTreeModel wrapper. TreeUpdate
        /// clears its Nodes.
        /// </summary>
        protected readonly CommonTreeModel treeModel;

        /// <summary>
        /// Guid for selected tree node.
        /// </summary>
        protected IGuid currentNodeGuid;

        /// <summary>
        /// Designer container, disposed in Dispose when it is not null.
        /// </summary>
        private IContainer components;

        protected ToolStripMenuItem tempItemToolStripMenuItem;

        protected CUIx actionListTree;

        /// <summary>
        /// Action for expand all tree nodes.
        /// </summary>
        protected LIBx actExpandAll;

        /// <summary>
        /// Toolstrip for tree container.
        /// </summary>
        protected ToolStrip toolStripTree;

        /// <summary>
        /// Toolstrip button for expand tree.
        /// </summary>
        protected ToolStripButton toolStripBtnExpand;

        /// <summary>
        /// Action for collapse all tree nodes.
        /// </summary>
        protected LIBx actCollapseAll;

        /// <summary>
        /// Toolstrip button for collapse tree nodes.
        /// </summary>
        protected ToolStripButton toolStripBtnCollapse;

        /// <summary>
        /// Main treeview.
        /// </summary>
        protected TreeViewAdv mainTreeView;

        /// <summary>
        /// Text node for represent text in tree node.
        /// </summary>
        public NodeTextBox _Text;

        /// <summary>
        /// Icon node for represent icon in tree node.
        /// </summary>
        protected NodeStateIcon nodeIcon1;
        protected ToolStripSeparator toolStripSeparator1;
        protected ToolStripButton tsDetailTree;
        protected ToolStripButton tsAdvancedTree;
        private ToolStripSeparator toolStripSeparator2;
        /// <summary>
        /// Search text box. Each text change triggers a forward search through FindBtnNext, and its
        /// KeyDown handles F3 and Enter.
        /// </summary>
        private ToolStripTextBox tstFind;
        /// <summary>
        /// Bound to the findPrev action, so clicking it runs the forward search in FindPrevOnClik.
        /// </summary>
        private ToolStripButton tsFindNext;
        /// <summary>
        /// Its Click runs FindNextOnClik, which walks the node list backwards.
        /// </summary>
        private ToolStripButton tsFindPrew;
        private LIBx findPrev;
        private LIBx findNext;
        private ToolStripLabel toolStripLabel1;
        /// <summary>
        /// When true, collapse-all folds the whole tree; when false, top-level nodes stay expanded.
        /// </summary>
        private bool rootCollapsing;

        #endregion

        #region Constructors

        public TreeContainerControl()
        {
            // Must run first: Tree, _Text and the tool strip items used below are created here,
            // and the designer code sets Model to null.
            InitializeComponent();

            this.treeModel = new CommonTreeModel();
            // The tree shows the sorted wrapper while code adds nodes to treeModel, so displayed
            // order comes from AddressSorter ascending, not insertion order.
            Tree.Model = new SortedTreeModel(this.treeModel) { Comparer = new Utils.Sorting.AddressSorter(SortOrder.Ascending) };

            this.dataController = ApplicationManager.Instance.GetDataController();
            this.dataModel = ApplicationManager.Instance.GetDataModel();
            this.RootCollapsing = false;

            // Runs last because it uses dataModel and the designer fields. Being virtual, an
            // override in a subclass runs here before that subclass's constructor body.
            this.SubscribeControlEvents();
        }

        #endregion

        #region Properties

        public TreeViewAdv Tree
        {
            get { return this.mainTreeView; }
        }

        public bool RootCollapsing
        {
            get { return this.rootCollapsing; }
            set { this.rootCollapsing = value; }
        }

        protected NodeStateIcon NodeIcon => this.nodeIcon1;

        #endregion

        #region Methods

        /// <summary>
        /// Initializes components strings with culture specific values.
        /// </summary>
        protected virtual void InitializeComponentStringsLoc()
        {
            this.actCollapseAll.Text = LocString.KeyToString("UI.FORM.COLLAPSE_ALL");
            this.actExpandAll.Text = LocString.KeyToString("UI.FORM.EXPAND_ALL");
            // This key is passed as written; unlike the others, it is not a UI.* key.
            this.tsDetailTree.Text = LocString.KeyToString("Приборы");

            tsAdvancedTree.Text = LocString.KeyToString("UI.FORM.FORMS_OF_LINES");

            this.toolStripBtnCollapse.Text = LocString.KeyToString("UI.FORM.COLLAPSE_ALL");
            this.toolStripBtnExpand.Text = LocString.KeyToString("UI.FORM.EXPAND_ALL");

            this.findPrev.Text = LocString.KeyToString("UI.COMMON.NEXT");
            this.findNext.Text = LocString.KeyToString("UI.COMMON.PREVIOUS");

            this.tsFindPrew.Text = LocString.KeyToString("UI.COMMON.NEXT");
            this.tsFindNext.Text = LocString.KeyToString("UI.COMMON.NEXT");
            this.tstFind.ToolTipText = LocString.KeyToString("UI.FORM.SEARCH");
            this.toolStripLabel1.ToolTipText = LocString.KeyToString("UI.FORM.SEARCH");
        }

        /// <summary>
        /// Поиск по дереву выключен в настройках: прячет его поле и кнопки.
        /// </summary>
        private void InitializeFiltering()
        {
            this.toolStripSeparator2.Visible = false;
            this.toolStripLabel1.Visible = false;
            this.tstFind.Visible = false;
            this.tsFindNext.Visible = false;
            this.tsFindPrew.Visible = false;
        }

        /// <summary>
        /// Window loading handler.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            this.InitializeComponentStringsLoc();

            // The search UI is hidden only when the parameter is explicitly false; a missing
            // parameter defaults to true and leaves it shown.
            if (!Configuration.Instance.GetBoolParameter("TreeFilterEnabled", true))
                this.InitializeFiltering();
        }

        /// <summary>
        /// Subscribes control events.
        /// </summary>
        public virtual void SubscribeControlEvents()
        {
            this.dataModel.NodeChangeView += this.DataModel_NodeChangeView;
            // DataModel_NodeSelect forwards a DataEvent, so overload resolution calls the virtual
            // NodeSelected(object, DataEvent) that only repaints, not the EventArgs overload.
            this.dataModel.NodeSelect += this.DataModel_NodeSelect;

            // A Click delegate takes EventArgs, so these bind to the private NodeSelected overload
            // that rebuilds the view through ChangeDetailView.
            this.tsDetailTree.Click += this.NodeSelected;
            this.tsAdvancedTree.Click += this.NodeSelected;
            
            this.toolStripTree.BeginDrag += toolStrip_BeginDrag;
            this.toolStripTree.EndDrag += toolStrip_EndDrag;
            this.toolStripTree.LocationChanged += toolStrip_LocationChanged;

            this._Text.DrawText += this.NodeText_DrawText;
        }

        /// <summary>
        /// Unsubscribes control events.
        /// </summary>
        public virtual void UnsubscribeControlEvents()
        {
            // Mirrors SubscribeControlEvents handler for handler; keep the two lists in step or
            // handlers stay attached to the shared data model.
            this.dataModel.NodeChangeView -= this.DataModel_NodeChangeView;
            this.dataModel.NodeSelect -= this.DataModel_NodeSelect;

            this.tsDetailTree.Click -= this.NodeSelected;
            this.tsAdvancedTree.Click -= this.NodeSelected;
            
            this.toolStripTree.BeginDrag -= toolStrip_BeginDrag;
            this.toolStripTree.EndDrag -= toolStrip_EndDrag;
            this.toolStripTree.LocationChanged -= toolStrip_LocationChanged;

            this._Text.DrawText -= this.NodeText_DrawText;
        }

        /// <summary>
        /// Node view changing handler.
        /// </summary>
        /// <param name="sender">Handler's sender object.</param>
        /// <param name="e">Handler's event arguments.</param>
        private void DataModel_NodeChangeView(object sender, DataEvent e)
        {
            this.Tree.Invalidate();
        }

        /// <summary>
        /// Changed visual style of control.
        /// </summary>
        protected override void InitLayout()
        {
            // Visibility and the icon binding are set before base layout so the tool strip is laid
            // out with the final set of buttons.
            this.ReinitView();
            base.InitLayout();
        }

        /// <summary>
        /// Reinitializes the view.
        /// Sets visible properties depends on detail mode
        /// </summary>
        protected virtual void ReinitView()
        {
            // Makes the icon control read each node object's Icon property.
            this.NodeIcon.DataPropertyName = "Icon";
            // Both hooks return false here, so the detail toggle, its separator and the advanced
            // toggle stay hidden unless a subclass opts in.
            this.tsDetailTree.Visible = this.NeedDetalization();
            tsAdvancedTree.Visible = NeedAdvansedMode();
            toolStripSeparator1.Visible = this.NeedDetalization();

            this.SetVisitor();
        }

        public virtual int GetViewMode()
        {
            return 0;
        }

        /// <summary>
        /// Node selecting handler.
        /// </summary>
        /// <param name="sender">Handler's sender object.</param>
        /// <param name="e">Handler's event arguments.</param>
        private void DataModel_NodeSelect(object sender, DataEvent e)
        {
            this.NodeSelected(sender, e);
        }

        protected virtual void tvMain_SelectionChanged(object sender, EventArgs e) 
        {
        }

        /// <summary>
        /// Text drawing handler.
        /// </summary>
        /// <param name="sender">Handler's sender object.</param>
        /// <param name="e">Handler's event arguments.</param>
        protected virtual void NodeText_DrawText(object sender, DrawEventArgs e)
        {
            // Lets a subclass change the font per node during text drawing; the base hook returns
            // false, so by default nothing changes.
            if (this.NeedAditionalNodeDrawing())
                this.AdditionalDrawing(e.Node, e); 
        }

        /// <summary>
        /// Need an aditional node drawing flag.
        /// </summary>
        /// <returns></returns>
        protected virtual bool NeedAditionalNodeDrawing()
        {
            return false;
        }

        /// <summary>
        /// Invokes aditional node drawing.
        /// </summary>
        /// <param name="nodeAdv"> Node.</param>
        /// <param name="e">Event argument.</param>
        protected virtual void AdditionalDrawing(TreeNodeAdv nodeAdv, Aga.Controls.Tree.NodeControls.DrawEventArgs e)
        {
            // Selected nodes are drawn bold and underlined only while this control lacks focus. A
            // new Font is built from the current family and size for each such node.
            if (!this.Focused && nodeAdv.IsSelected)
                e.Font = new Font(e.Font.FontFamily, e.Font.Size, FontStyle.Bold | FontStyle.Underline);
        }

        private void actExpandAll_Execute(object sender, EventArgs e)
        {
            this.Tree.ExpandAll();
        }

        protected virtual void actCollapseAll_Execute(object sender, EventArgs e)
        {
            // Tree.Root is the hidden root, so its children are the top-level nodes. In the else
            // branch, only the nodes one level below them are collapsed, and the top level stays
            // open.
            if (this.RootCollapsing)
                this.Tree.CollapseAll();
            else
                foreach (var rootNode in this.Tree.Root.Children)
                    foreach (var node in rootNode.Children)
                        node.Collapse(false);
        }

        /// <summary>
        /// Gets or sets checked flag of toolStripButton.
        /// </summary>
        protected bool ShowDetailed
        {
            get { return this.tsDetailTree.Checked; }
            set { this.tsDetailTree.Checked = value; }
        }

        /// <summary>
        /// Gets or sets checked flag of toolStripButton.
        /// </summary>
        protected bool IsAdvancedMode
        {
            get { return this.tsAdvancedTree.Checked; }
            set { this.tsAdvancedTree.Checked = value; }
        }

        protected virtual void SetVisitor()
        {

        }

        protected virtual void TreeUpdate(object sender, DataEvent e, bool needExpand)
        {
            // The node returned by the data controller is not used in this method.
            this.dataController.GetNode(this, e.Guid);
            // BeginUpdate/EndUpdate in try/finally suspends repaint while the model is cleared and
            // rebuilt, and resumes it even if the visitor or the expansion throws.
            this.Tree.BeginUpdate();

            try
            {
                this.SetVisitor();
                // Clearing treeModel empties the sorted wrapper too, so any nodes must be supplied
                // again through the model after this point.
                this.treeModel.Nodes.Clear();
                if (needExpand)
                    this.Tree.ExpandAll();
            }
            finally
            {
                this.Tree.EndUpdate();
            }
        }

        /// <summary>
        /// Depth-first search of the subtree below child (child itself is not tested). It checks
        /// each node's IGuid tag before descending into it, so the first match in display order is
        /// returned. It returns null when no tag matches.
        /// </summary>
        private static TreeNodeAdv GetNodeByGuid(TreeNodeAdv child, Guid guid)
        {
	        foreach (var node in child.Children)
	        {
                var tag = node.Tag as IGuid;
                if (tag != null && tag.GetGuid() == guid)
                    return node;

		        var result = GetNodeByGuid(node, guid);

                if (result != null)
                    return result;
	        }

	        return null;
        }

        protected virtual void ChangeDetailView()
        {
            // The selection is captured as a guid, not a node, because TreeUpdate replaces the
            // nodes and the old TreeNodeAdv objects no longer belong to the tree.
            var selected = this.Tree.SelectedNode != null ? this.Tree.SelectedNode.Tag : null;
            var tag = (selected as IGuid);
            Guid guid = Guid.Empty;
            if (tag != null) guid = tag.GetGuid();
            SetVisitor();
            // Rebuilds from the data controller's root with expansion on. For example, if node G
            // was selected, the tree is rebuilt and fully expanded, then the new node tagged with
            // G's guid is selected. With no selection or no IGuid tag, nothing is reselected.
            TreeUpdate(this, new DataEvent(dataController.GetRootNode(this).Guid, Guid.Empty), true);
            if (guid != Guid.Empty)
            {
                var node = GetNodeByGuid(this.Tree.Root, guid);
                if (node != null)
                {
                    this.Tree.SelectedNode = node;
                }
            }

        }

        protected void SetDetailView(bool delailView)
        {
            this.ShowDetailed = delailView;
            // Uses the EventArgs overload, so setting the mode always triggers a full rebuild
            // through ChangeDetailView.
            this.NodeSelected(this, new EventArgs());
        }

        /// <summary>
        /// Changes detail view.
        /// </summary>
        private void NodeSelected(object sender, EventArgs e)
        {
            this.ChangeDetailView();
        }

        protected virtual bool NeedDetalization()
        {
            return false;
        }

        protected virtual bool NeedAdvansedMode()
        {
            return false;
        }

        /// <summary>
        /// Node was selected.
        /// </summary>
        protected virtual void NodeSelected(object sender, DataEvent e)
        {
            this.Tree.Invalidate();
        }

        /// <summary>
        /// Undo all selects node
        /// </summary>
        private void DelSelectNode()
        {
            // The selection is suspended from repainting while it is emptied one node at a time.
            this.mainTreeView.BeginUpdate();
            try
            {
                // Relies on clearing IsSelected removing the node from SelectedNodes; each pass
                // drops the first remaining node until none are left.
                while (this.mainTreeView.SelectedNodes.Any())
                    this.mainTreeView.SelectedNodes.First().IsSelected = false;
            }
            finally
            {
                this.mainTreeView.EndUpdate();
            }
        }

        //поиск
        private void FindNextOnClik(object sender, EventArgs e)
        {
            // Busy is reported to the shared data model for the whole search, and the finally
            // block restores Idle even if the search throws.
            dataModel.SetState(this, DataModelStatus.Busy);
            try
            {
                // A changed query, or a cursor past the end, restarts from Count. The decrement
                // below then makes the last node the first candidate; for example, with 5 nodes
                // the indexes checked are 4, 3, 2, 1 and 0.
                if (tmpfind != tstFind.Text || !(num <= mainTreeView.AllNodes.Count()))
                {
                    num = mainTreeView.AllNodes.Count();
                }
                DelSelectNode();
                if (!String.IsNullOrEmpty(tstFind.Text))
                {
                    tmpfind = tstFind.Text;
                    // The loop is entered only if some node matches. Matching is a
                    // case-insensitive substring test on each node's ToString().
                    while (mainTreeView.AllNodes.Any(n => n.ToString().ToUpper().Contains(tstFind.Text.ToUpper())))
                    {
                        num -= 1;
                        // Past the first node, the cursor resets to Count and the loop exits with
                        // nothing selected, so the next click wraps to the last node.
                        if (num < 0)
                        {
                            num = mainTreeView.AllNodes.Count();
                            break;
                        }
                        // The cursor indexes a fresh snapshot of AllNodes, so the order is the
                        // tree's current flat order.
                        TreeNodeAdv expanod = mainTreeView.AllNodes.ToList()[num];
                        if (expanod.ToString().ToUpper().Contains(tstFind.Text.ToUpper()))
                        {
                            expanod.IsSelected = true;
                            // Expands the match and all its ancestors before scrolling, so the
                            // node is shown when ScrollTo runs.
                            ExpandParent(expanod);
                            mainTreeView.ScrollTo(expanod);
                            break;
                        }

                    }
                }
            }
            finally
            {
                dataModel.SetState(this, DataModelStatus.Idle);
            }
        }
        
        private void FindBtnNext(object sender, EventArgs e)
        {
            // Typing changes the text away from the last query, so every edit runs a forward
            // search from the top of the list; unchanged text, such as the value just stored, does
            // nothing.
            if (tmpfind != tstFind.Text)
            {
                findPrev.DoExecute();
            }
        }
        
        private void FindMouseKeyDown(object sender, KeyEventArgs e)
        {
           // F3 in the text box runs the forward search even when the box is empty; in that case
           // it clears the selection and resets the stored query.
           if (e.KeyCode == Keys.F3)
            {
                findPrev.DoExecute();
                return;
            }
            
            if (!string.IsNullOrEmpty(tstFind.Text))
            {
                if (e.KeyCode == Keys.Enter)
                {
                    dataModel.SetState(this, DataModelStatus.Busy);
                    try
                    {
                        DelSelectNode();
                        // Enter selects every match at once (the tree allows multi-select),
                        // instead of stepping through them; each match is expanded into view.
                        var expanods = mainTreeView.AllNodes.Where(n => n.ToString().ToUpper().Contains(tstFind.Text.ToUpper())).ToList();
                        foreach (var expanod in expanods)
                        {
                            expanod.IsSelected = true;
                            ExpandParent(expanod);
                        }
                        if (expanods.ListAny()) mainTreeView.ScrollTo(expanods.First());
                    }
                    finally
                    {
                        dataModel.SetState(this, DataModelStatus.Idle);
                    }
                }
            }
        }

        //активация текстового поля по сочитению клавишь
        private void TreeKeyFindDown(object sender, KeyEventArgs e)
        {

            // Ctrl+F while the tree has focus moves focus to the search box.
            if (e.Control)
            {
                if (e.KeyCode == Keys.F)
                {
                    tstFind.Focus();
                }
            }
        }
        //активация поиска из текстового поля
        private void ToolBarFindClik(object sender, EventArgs e)
        {
            tstFind.Focus();
        }

        //поиск
        private void FindPrevOnClik(object sender, EventArgs e)
        {
            dataModel.SetState(this, DataModelStatus.Busy);
            try
            {

                // With num at -1, Skip returns the whole list, so the check holds. A changed
                // query, or a cursor at or past the last node, resets num to -1, so the first
                // candidate after the increment is index 0.
                if (tmpfind != tstFind.Text || !(mainTreeView.AllNodes.Skip<TreeNodeAdv>(num).Any()))
                {
                    num = -1;
                }
                DelSelectNode();
                // An empty query clears the stored query and leaves the tree unselected; the
                // finally block still restores Idle.
                if (String.IsNullOrEmpty(tstFind.Text)) { tmpfind = String.Empty; return; } else { tmpfind = tstFind.Text; }
                while (mainTreeView.AllNodes.Skip<TreeNodeAdv>(num).Any())
                {
                    num = num + 1;
                    // Stepping past the last node resets num to -1 and exits without a selection.
                    // For example, with 5 nodes and the last match at index 3, the next search
                    // checks 4 and then wraps, so the following search starts again at 0.
                    if (num > mainTreeView.AllNodes.Count() - 1)
                    {
                        num = -1;
                        break;
                    }
                    TreeNodeAdv expanod = mainTreeView.AllNodes.ToList()[num];
                    if (expanod.ToString().ToUpper().Contains(tstFind.Text.ToUpper()))
                    {
                        expanod.IsSelected = true;
                        ExpandParent(expanod);
                        mainTreeView.ScrollTo(expanod);
                        break;
                    }
                }
            }
            finally
            {
                dataModel.SetState(this, DataModelStatus.Idle);
            }
        }

        private void ExpandParent(TreeNodeAdv expanod)
        {
            // Walks up through Parent until null, expanding the node itself and every ancestor,
            // including the hidden root.
            while (expanod != null)
            {
                expanod.Expand(); 
                expanod = expanod.Parent;
            }
        }

        #endregion

        /// <summary>
        /// Gets the custom tree model.
        /// </summary>
        public ICustomNodeTreeModel CustomNodeTreeModel
        {
            get { return this.treeModel; }
        }

        /// <summary>
        /// Gets control's main toolbar.
        /// </summary>
        protected override ToolStrip GetMainToolStrip()
        {
            // Gives the base class this control's tool strip as its main tool strip.
            return this.toolStripTree;
        }

        /// <summary>
        /// Gets context menu owner.
        /// </summary>
        protected override Control GetContextMenuOwner()
        {
            // The tree is returned as the context menu owner, so the menu opens over the tree and
            // not over the tool strip.
            return this.Tree;
        }

        
        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();
            
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        
        /// <summary>
        /// Initializes design-time components.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Engine.Controls.Common.TreeContainerControl));
            this.toolStripTree = new System.Windows.Forms.ToolStrip();
            this.toolStripBtnExpand = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnCollapse = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsDetailTree = new System.Windows.Forms.ToolStripButton();
            this.tsAdvancedTree = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tstFind = new System.Windows.Forms.ToolStripTextBox();
            this.tsFindNext = new System.Windows.Forms.ToolStripButton();
            this.tsFindPrew = new System.Windows.Forms.ToolStripButton();
            this.mainTreeView = new Aga.Controls.Tree.TreeViewAdv();
            this.nodeIcon1 = new Aga.Controls.Tree.NodeControls.NodeStateIcon();
            this._Text = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            this.actionListTree = new Crad.Windows.Forms.Actions.ActionList();
            this.actExpandAll = new Crad.Windows.Forms.Actions.Action();
            this.actCollapseAll = new Crad.Windows.Forms.Actions.Action();
            this.findPrev = new Crad.Windows.Forms.Actions.Action();
            this.findNext = new Crad.Windows.Forms.Actions.Action();
            this.tempItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripContainer.ContentPanel.SuspendLayout();
            this.toolStripContainer.SuspendLayout();
            this.toolStripTree.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.actionListTree)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStripContainer
            // 
            this.toolStripContainer.ContentPanel.Controls.Add(this.mainTreeView);
            this.toolStripContainer.ContentPanel.Size = new System.Drawing.Size(234, 89);
            this.toolStripContainer.Size = new System.Drawing.Size(234, 114);
            this.toolStripContainer.TabIndex = 4;
            // 
            // toolStripTree
            // 
            this.toolStripTree.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripBtnExpand,
            this.toolStripBtnCollapse,
            this.toolStripSeparator1,
            this.tsDetailTree,
            this.tsAdvancedTree,
            this.toolStripSeparator2,
            this.toolStripLabel1,
            this.tstFind,
            this.tsFindNext,
            this.tsFindPrew});
            this.toolStripTree.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripTree.Location = new System.Drawing.Point(3, 0);
            this.toolStripTree.Name = "toolStripTree";
            this.toolStripTree.Size = new System.Drawing.Size(231, 25);
            this.toolStripTree.TabIndex = 3;
            // 
            // toolStripBtnExpand
            // 
            this.actionListTree.SetAction(this.toolStripBtnExpand, this.actExpandAll);
            this.toolStripBtnExpand.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtnExpand.Image = ((System.Drawing.Image)(resources.GetObject("toolStripBtnExpand.Image")));
            this.toolStripBtnExpand.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnExpand.Name = "toolStripBtnExpand";
            this.toolStripBtnExpand.Size = new System.Drawing.Size(23, 22);
            this.toolStripBtnExpand.Text = "Развернуть все уровни";
            // 
            // toolStripBtnCollapse
            // 
            this.actionListTree.SetAction(this.toolStripBtnCollapse, this.actCollapseAll);
            this.toolStripBtnCollapse.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtnCollapse.Image = ((System.Drawing.Image)(resources.GetObject("toolStripBtnCollapse.Image")));
            this.toolStripBtnCollapse.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnCollapse.Name = "toolStripBtnCollapse";
            this.toolStripBtnCollapse.Size = new System.Drawing.Size(23, 22);
            this.toolStripBtnCollapse.Text = "Свернуть все уровни";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsDetailTree
            // 
            this.tsDetailTree.CheckOnClick = true;
            this.tsDetailTree.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsDetailTree.Image = global::Engine.Properties.Resources.Detailed;
            this.tsDetailTree.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsDetailTree.Name = "tsDetailTree";
            this.tsDetailTree.Size = new System.Drawing.Size(23, 22);
            this.tsDetailTree.Text = "Отображение приборов";
            // 
            // tsAdvancedTree
            // 
            this.tsAdvancedTree.CheckOnClick = true;
            this.tsAdvancedTree.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsAdvancedTree.Image = global::Engine.Properties.Resources.Segments;
            this.tsAdvancedTree.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsAdvancedTree.Name = "tsAdvancedTree";
            this.tsAdvancedTree.Size = new System.Drawing.Size(23, 22);
            this.tsAdvancedTree.Text = "Отображение приборов";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // tstFind
            // 
            this.tstFind.Name = "tstFind";
            this.tstFind.Size = new System.Drawing.Size(100, 25);
            this.tstFind.ToolTipText = "Поиск";
            this.tstFind.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FindMouseKeyDown);
            this.tstFind.TextChanged += new System.EventHandler(this.FindBtnNext);
            // 
            // tsFindNext
            // 
            this.actionListTree.SetAction(this.tsFindNext, this.findPrev);
            this.tsFindNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsFindNext.Image = global::Engine.Properties.Resources.Find_down;
            this.tsFindNext.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsFindNext.Name = "tsFindNext";
            this.tsFindNext.Size = new System.Drawing.Size(23, 20);
            this.tsFindNext.Text = "Предыдущий";
            // 
            // tsFindPrew
            // 
            this.tsFindPrew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsFindPrew.Image = global::Engine.Properties.Resources.Find_up;
            this.tsFindPrew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsFindPrew.Name = "tsFindPrew";
            this.tsFindPrew.Size = new System.Drawing.Size(23, 20);
            this.tsFindPrew.Text = "🔼";
            this.tsFindPrew.Click += new System.EventHandler(this.FindNextOnClik);
            // 
            // toolStripContainer
            // 
            this.toolStripContainer.TopToolStripPanel.Controls.Add(this.toolStripTree);
            // 
            // mainTreeView
            // 
            this.mainTreeView.AllowDrop = true;
            this.mainTreeView.BackColor = System.Drawing.SystemColors.Window;
            this.mainTreeView.DefaultToolTipProvider = null;
            this.mainTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTreeView.DragDropMarkColor = System.Drawing.Color.Black;
            this.mainTreeView.LineColor = System.Drawing.SystemColors.ControlDark;
            this.mainTreeView.Location = new System.Drawing.Point(0, 0);
            this.mainTreeView.Model = null;
            this.mainTreeView.HScrollBarVisible = false;
            this.mainTreeView.Name = "mainTreeView";
            this.mainTreeView.NodeControls.Add(this.nodeIcon1);
            this.mainTreeView.NodeControls.Add(this._Text);
            this.mainTreeView.SelectedNode = null;
            this.mainTreeView.SelectionMode = Aga.Controls.Tree.TreeSelectionMode.Multi;
            this.mainTreeView.Size = new System.Drawing.Size(234, 89);
            this.mainTreeView.TabIndex = 0;
            this.mainTreeView.SelectionChanged += new System.EventHandler(this.tvMain_SelectionChanged);
            this.mainTreeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TreeKeyFindDown);
            // 
            // nodeIcon1
            // 
            this.nodeIcon1.LeftMargin = 1;
            this.nodeIcon1.ParentColumn = null;
            this.nodeIcon1.ScaleMode = Aga.Controls.Tree.ImageScaleMode.Clip;
            // 
            // _Text
            // 
            this._Text.DataPropertyName = "Text";
            this._Text.IncrementalSearchEnabled = true;
            this._Text.LeftMargin = 3;
            this._Text.ParentColumn = null;
            this._Text.UseCompatibleTextRendering = true;
            // 
            // actionListTree
            // 
            this.actionListTree.Actions.AddRange(new Crad.Windows.Forms.Actions.Action[] {
            this.actExpandAll,
            this.actCollapseAll,
            this.findNext,
            this.findPrev});
            this.actionListTree.ContainerControl = this;
            // 
            // actExpandAll
            // 
            this.actExpandAll.Image = ((System.Drawing.Image)(resources.GetObject("actExpandAll.Image")));
            this.actExpandAll.Text = "Развернуть все уровни";
            this.actExpandAll.ToolTipText = "Развернуть все уровни";
            this.actExpandAll.Execute += new System.EventHandler(this.actExpandAll_Execute);
            // 
            // actCollapseAll
            // 
            this.actCollapseAll.Image = ((System.Drawing.Image)(resources.GetObject("actCollapseAll.Image")));
            this.actCollapseAll.Text = "Свернуть все уровни";
            this.actCollapseAll.ToolTipText = "Свернуть все уровни";
            this.actCollapseAll.Execute += new System.EventHandler(this.actCollapseAll_Execute);
            // 
            // findPrev
            // 
            this.findPrev.Image = global::Engine.Properties.Resources.Find_down;
            this.findPrev.ShortcutKeys = System.Windows.Forms.Keys.F3;
            this.findPrev.Text = "Предыдущий";
            this.findPrev.Execute += new System.EventHandler(this.FindPrevOnClik);
            // 
            // findNext
            // 
            this.findNext.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F;
            this.findNext.Text = "Найти";
            this.findNext.Execute += new System.EventHandler(this.ToolBarFindClik);
            // 
            // tempItemToolStripMenuItem
            // 
            this.tempItemToolStripMenuItem.Name = "tempItemToolStripMenuItem";
            this.tempItemToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
            this.tempItemToolStripMenuItem.Text = "Временный пункт";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(0, 0);
            this.toolStripLabel1.Image = global::Engine.Properties.Resources.search;
            this.toolStripLabel1.ToolTipText = "Поиск";
            // 
            // TreeContainerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TreeContainerControl";
            this.Size = new System.Drawing.Size(234, 114);
            this.toolStripContainer.ContentPanel.ResumeLayout(false);
            this.toolStripContainer.ResumeLayout(false);
            this.toolStripContainer.PerformLayout();
            this.toolStripTree.ResumeLayout(false);
            this.toolStripTree.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.actionListTree)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

    }
}
