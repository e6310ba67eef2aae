// Stand-in for Aga.Controls (TreeViewAdv), written for Telvanor from its callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    /// <summary>
    /// A tree (optionally with columns) that shows an <see cref="ITreeModel"/>. Every row is drawn by
    /// the <see cref="NodeControls"/>; the control keeps the expanded and selected state of the nodes,
    /// scrolls, and supports keyboard, mouse, drag and drop and in-place editing.
    /// This file: the model, the nodes, selection, expansion and scrolling.
    /// </summary>
    [DefaultEvent("SelectionChanged")]
    public partial class TreeViewAdv : Control
    {
        private const int ExpanderWidth = 16;

        private ITreeModel model;
        private TreeNodeAdv root;
        private readonly List<TreeNodeAdv> selection = new List<TreeNodeAdv>();
        private readonly ReadOnlyCollection<TreeNodeAdv> readOnlySelection;
        private TreeNodeAdv currentNode;
        private TreeNodeAdv selectionAnchor;

        // Model changes only mark the nodes whose children must be read again; the reading is done
        // when the tree is next looked at, so a burst of changes costs one pass.
        private readonly HashSet<TreeNodeAdv> dirtyNodes = new HashSet<TreeNodeAdv>();
        private int readStamp;

        private readonly List<TreeNodeAdv> rows = new List<TreeNodeAdv>();
        private bool rowsDirty = true;
        private int rowStamp;

        private int updateCount;
        private bool selectionChangedPending;

        private readonly VScrollBar vScroll = new VScrollBar();
        private readonly HScrollBar hScroll = new HScrollBar();
        private int firstRow;
        private int hOffset;
        private int contentWidth;

        private readonly Collection<NodeControl> nodeControls;
        private readonly Collection<TreeColumn> columns;
        private TreeSelectionMode selectionMode = TreeSelectionMode.Single;
        private int rowHeight = 16;
        private int indent = 19;
        private bool useColumns;
        private bool showLines = true;
        private bool fullRowSelect;
        private bool hideSelection;
        private bool hScrollBarVisible = true;
        private Color lineColor = SystemColors.ControlDark;
        private DropPosition dropPosition;

        public TreeViewAdv()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
            TabStop = true;
            readOnlySelection = selection.AsReadOnly();
            root = NewRoot();
            nodeControls = new OwnedCollection<NodeControl>(c => c.Tree = this, c => c.Tree = null, Invalidate);
            columns = new OwnedCollection<TreeColumn>(c => c.Owner = this, c => c.Owner = null, OnColumnWidthChanged);

            vScroll.Visible = false;
            hScroll.Visible = false;
            vScroll.ValueChanged += (s, e) => SetFirstRow(vScroll.Value);
            hScroll.ValueChanged += (s, e) => SetHorizontalOffset(hScroll.Value);
            Controls.Add(vScroll);
            Controls.Add(hScroll);
            InitializeInput();
        }

        #region Events

        public event EventHandler SelectionChanged;

        public event ItemDragEventHandler ItemDrag;

        public event EventHandler<TreeNodeAdvMouseEventArgs> NodeMouseClick;

        public event EventHandler<TreeNodeAdvMouseEventArgs> NodeMouseDoubleClick;

        protected virtual void OnSelectionChanged()
        {
            if (updateCount > 0)
            {
                selectionChangedPending = true;
                return;
            }
            selectionChangedPending = false;
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnItemDrag(ItemDragEventArgs e)
        {
            ItemDrag?.Invoke(this, e);
        }

        protected virtual void OnNodeMouseClick(TreeNodeAdvMouseEventArgs e)
        {
            NodeMouseClick?.Invoke(this, e);
        }

        protected virtual void OnNodeMouseDoubleClick(TreeNodeAdvMouseEventArgs e)
        {
            NodeMouseDoubleClick?.Invoke(this, e);
        }

        #endregion

        #region Properties

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITreeModel Model
        {
            get { return model; }
            set
            {
                if (model == value)
                    return;
                EndEdit(false);
                if (model != null)
                {
                    model.NodesChanged -= Model_NodesChanged;
                    model.NodesInserted -= Model_NodesMoved;
                    model.NodesRemoved -= Model_NodesMoved;
                    model.StructureChanged -= Model_StructureChanged;
                }
                model = value;
                if (model != null)
                {
                    model.NodesChanged += Model_NodesChanged;
                    model.NodesInserted += Model_NodesMoved;
                    model.NodesRemoved += Model_NodesMoved;
                    model.StructureChanged += Model_StructureChanged;
                }
                // A new model starts from fresh nodes: nothing selected, the scroll position kept where it fits.
                foreach (TreeNodeAdv node in selection)
                    node.isSelected = false;
                selection.Clear();
                currentNode = null;
                selectionAnchor = null;
                dirtyNodes.Clear();
                root = NewRoot();
                dirtyNodes.Add(root);
                InvalidateRows();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Collection<NodeControl> NodeControls
        {
            get { return nodeControls; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Collection<TreeColumn> Columns
        {
            get { return columns; }
        }

        /// <summary>The invisible node above the top-level nodes.</summary>
        [Browsable(false)]
        public TreeNodeAdv Root
        {
            get
            {
                SyncWithModel();
                return root;
            }
        }

        /// <summary>Every node of the tree, collapsed or not, top to bottom.</summary>
        [Browsable(false)]
        public IEnumerable<TreeNodeAdv> AllNodes
        {
            get
            {
                SyncWithModel();
                var list = new List<TreeNodeAdv>();
                CollectNodes(root, list);
                return list;
            }
        }

        /// <summary>The node the keyboard works on (the last one clicked or moved to, or being edited).</summary>
        [Browsable(false)]
        public TreeNodeAdv CurrentNode
        {
            get
            {
                SyncWithModel();
                return currentNode;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeNodeAdv SelectedNode
        {
            get
            {
                SyncWithModel();
                if (selection.Count == 0)
                    return null;
                return currentNode != null && currentNode.isSelected ? currentNode : selection[0];
            }
            set
            {
                SyncWithModel();
                if (value == root)
                    value = null;
                if (value == null ? selection.Count == 0 : selection.Count == 1 && value.isSelected)
                {
                    if (value != null)
                        currentNode = value;
                    return;
                }
                ClearSelectionCore();
                if (value != null)
                {
                    value.isSelected = true;
                    selection.Add(value);
                    currentNode = value;
                    selectionAnchor = value;
                    EnsureVisible(value);
                }
                Invalidate();
                OnSelectionChanged();
            }
        }

        [Browsable(false)]
        public ReadOnlyCollection<TreeNodeAdv> SelectedNodes
        {
            get
            {
                SyncWithModel();
                return readOnlySelection;
            }
        }

        [DefaultValue(TreeSelectionMode.Single)]
        public TreeSelectionMode SelectionMode
        {
            get { return selectionMode; }
            set
            {
                selectionMode = value;
                if (value == TreeSelectionMode.Single && selection.Count > 1)
                    SelectedNode = SelectedNode;
            }
        }

        [DefaultValue(false)]
        public bool UseColumns
        {
            get { return useColumns; }
            set
            {
                useColumns = value;
                InvalidateRows();
            }
        }

        /// <summary>The height of a row; never less than the font needs.</summary>
        public int RowHeight
        {
            get { return Math.Max(rowHeight, Font.Height + 2); }
            set
            {
                // A zero or negative height is raised to 1 in this stub, where TreeViewAdv throws
                // ArgumentOutOfRangeException for it.
                rowHeight = Math.Max(1, value);
                InvalidateRows();
            }
        }

        /// <summary>How far each level is moved to the right.</summary>
        [DefaultValue(19)]
        public int Indent
        {
            get { return indent; }
            set
            {
                indent = Math.Max(0, value);
                Invalidate();
            }
        }

        [DefaultValue(true)]
        public bool ShowLines
        {
            get { return showLines; }
            set
            {
                showLines = value;
                Invalidate();
            }
        }

        public Color LineColor
        {
            get { return lineColor; }
            set
            {
                lineColor = value;
                Invalidate();
            }
        }

        /// <summary>The colour of the mark showing where a drop would land.</summary>
        public Color DragDropMarkColor { get; set; } = Color.Black;

        /// <summary>Highlight the whole width of a selected row, not only its node controls.</summary>
        [DefaultValue(false)]
        public bool FullRowSelect
        {
            get { return fullRowSelect; }
            set
            {
                fullRowSelect = value;
                Invalidate();
            }
        }

        /// <summary>Hide the selection while the tree has no focus (otherwise it is drawn grey).</summary>
        [DefaultValue(false)]
        public bool HideSelection
        {
            get { return hideSelection; }
            set
            {
                hideSelection = value;
                Invalidate();
            }
        }

        /// <summary>Allows the horizontal scroll bar to show when the rows are wider than the tree.</summary>
        [DefaultValue(true)]
        public bool HScrollBarVisible
        {
            get { return hScrollBarVisible; }
            set
            {
                hScrollBarVisible = value;
                UpdateScrollBars();
            }
        }

        /// <summary>While dragging nodes out of this tree, show their text beside the mouse.</summary>
        [DefaultValue(false)]
        public bool DisplayDraggingNodes { get; set; }

        /// <summary>Gives the tooltip text of a node control under the mouse; null for no tooltips.</summary>
        public IToolTipProvider DefaultToolTipProvider { get; set; }

        /// <summary>Where the item being dragged over the tree would be dropped.</summary>
        [Browsable(false)]
        public DropPosition DropPosition
        {
            get { return dropPosition; }
        }

        /// <summary>The index of the first row on show.</summary>
        [Browsable(false)]
        public int ScrolledVerticalRow
        {
            get { return firstRow; }
        }

        #endregion

        #region Update, find, expand

        /// <summary>Holds back painting and selection events until the matching <see cref="EndUpdate"/>.</summary>
        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            if (updateCount == 0)
                return;
            updateCount--;
            if (updateCount > 0)
                return;
            EnsureRows();
            Invalidate();
            if (selectionChangedPending)
                OnSelectionChanged();
        }

        /// <summary>Lays out and paints everything again (values shown by the node controls may have changed).</summary>
        public void FullUpdate()
        {
            InvalidateRows();
            EnsureRows();
        }

        public void ExpandAll()
        {
            SetExpanded(Root, true, false);
        }

        public void CollapseAll()
        {
            SyncWithModel();
            foreach (TreeNodeAdv node in root.children)
                SetExpanded(node, false, false);
        }

        public TreeNodeAdv FindNode(TreePath path)
        {
            SyncWithModel();
            if (path == null)
                return null;
            TreeNodeAdv node = root;
            foreach (object tag in path.FullPath)
            {
                node = FindChild(node, tag);
                if (node == null)
                    return null;
            }
            return node;
        }

        public TreeNodeAdv FindNodeByTag(object tag)
        {
            return AllNodes.FirstOrDefault(node => ReferenceEquals(node.Tag, tag));
        }

        /// <summary>Expands the node's parents and scrolls the node into view.</summary>
        public void EnsureVisible(TreeNodeAdv node)
        {
            if (node == null)
                return;
            SyncWithModel();
            for (TreeNodeAdv parent = node.Parent; parent != null && parent != root; parent = parent.Parent)
            {
                if (!parent.isExpanded)
                {
                    parent.isExpanded = true;
                    InvalidateRows();
                }
            }
            ScrollTo(node);
        }

        /// <summary>Scrolls so that the node's row is on show (its parents are expanded if needed).</summary>
        public void ScrollTo(TreeNodeAdv node)
        {
            if (node == null)
                return;
            int row = GetRow(node);
            if (row < 0)
            {
                EnsureVisible(node);
                return;
            }
            if (row < firstRow)
                SetFirstRow(row);
            else if (row >= firstRow + VisibleRowCount)
                SetFirstRow(row - VisibleRowCount + 1);
        }

        /// <summary>Scrolls so that the given row is the first on show.</summary>
        public void ScrollTo(int row)
        {
            EnsureRows();
            SetFirstRow(row);
        }

        /// <summary>The node on the row at the point (client coordinates), or null.</summary>
        public TreeNodeAdv GetNodeAt(Point point)
        {
            EnsureRows();
            Rectangle view = ViewArea;
            if (!view.Contains(point))
                return null;
            int row = firstRow + (point.Y - view.Top) / RowHeight;
            return row < rows.Count ? rows[row] : null;
        }

        /// <summary>The model path of a node, as the model's events and <see cref="FindNode"/> use it.</summary>
        internal TreePath GetPath(TreeNodeAdv node)
        {
            var chain = new List<object>();
            for (; node != null && node != root; node = node.Parent)
                chain.Insert(0, node.Tag);
            return new TreePath(chain.ToArray());
        }

        internal void SetExpanded(TreeNodeAdv node, bool value, bool ignoreChildren)
        {
            SyncWithModel();
            EndEdit(true);
            if (ignoreChildren)
            {
                if (node != root)
                    node.isExpanded = value;
            }
            else
            {
                SetExpandedRecursive(node, value);
            }
            InvalidateRows();
        }

        private void SetExpandedRecursive(TreeNodeAdv node, bool value)
        {
            if (node != root)
                node.isExpanded = value;
            foreach (TreeNodeAdv child in node.children)
                SetExpandedRecursive(child, value);
        }

        private static void CollectNodes(TreeNodeAdv parent, List<TreeNodeAdv> list)
        {
            foreach (TreeNodeAdv child in parent.children)
            {
                list.Add(child);
                CollectNodes(child, list);
            }
        }

        private static TreeNodeAdv FindChild(TreeNodeAdv parent, object tag)
        {
            foreach (TreeNodeAdv child in parent.children)
                if (ReferenceEquals(child.Tag, tag))
                    return child;
            return null;
        }

        #endregion

        #region Selection

        internal void SetSelected(TreeNodeAdv node, bool value)
        {
            SyncWithModel();
            if (node.isSelected == value || node == root || node.Parent == null)
                return;
            node.isSelected = value;
            if (value)
                selection.Add(node);
            else
                selection.Remove(node);
            Invalidate();
            OnSelectionChanged();
        }

        private void ClearSelectionCore()
        {
            foreach (TreeNodeAdv node in selection)
                node.isSelected = false;
            selection.Clear();
        }

        /// <summary>Selects just this node, as a plain click does.</summary>
        private void SelectOnly(TreeNodeAdv node)
        {
            SelectedNode = node;
            currentNode = node;
            selectionAnchor = node;
        }

        /// <summary>Selects the rows from the anchor to the node (Shift+click, Shift+arrow).</summary>
        private void SelectRange(TreeNodeAdv anchor, TreeNodeAdv node)
        {
            int from = GetRow(anchor), to = GetRow(node);
            if (from < 0 || to < 0)
            {
                SelectOnly(node);
                return;
            }
            ClearSelectionCore();
            for (int row = Math.Min(from, to); row <= Math.Max(from, to); row++)
            {
                TreeNodeAdv item = rows[row];
                if (selectionMode == TreeSelectionMode.MultiSameParent && item.Parent != anchor.Parent)
                    continue;
                item.isSelected = true;
                selection.Add(item);
            }
            currentNode = node;
            Invalidate();
            OnSelectionChanged();
        }

        /// <summary>Adds or removes one node (Ctrl+click).</summary>
        private void ToggleSelection(TreeNodeAdv node)
        {
            if (!node.isSelected && selectionMode == TreeSelectionMode.MultiSameParent &&
                selection.Count > 0 && selection[0].Parent != node.Parent)
                ClearSelectionCore();
            currentNode = node;
            selectionAnchor = node;
            if (node.isSelected)
            {
                SetSelected(node, false);
            }
            else
            {
                node.isSelected = true;
                selection.Add(node);
                Invalidate();
                OnSelectionChanged();
            }
        }

        #endregion

        #region Model synchronisation

        private TreeNodeAdv NewRoot()
        {
            return new TreeNodeAdv(this, null) { isExpanded = true };
        }

        private void Model_NodesChanged(object sender, TreeModelEventArgs e)
        {
            if (updateCount == 0)
                Invalidate();
        }

        /// <summary>
        /// TreeViewAdv adds or removes the child nodes as soon as the model raises the event. This
        /// stub only marks the deepest known node on the path and reads it again later.
        /// </summary>
        private void Model_NodesMoved(object sender, TreeModelEventArgs e)
        {
            MarkDirty(e.Path);
        }

        private void Model_StructureChanged(object sender, TreePathEventArgs e)
        {
            MarkDirty(e.Path);
        }

        /// <summary>Notes that the children of the node at the path must be read again.</summary>
        private void MarkDirty(TreePath path)
        {
            // The deepest node of the path known so far: a node not yet read is read with its parent.
            TreeNodeAdv node = root;
            foreach (object tag in path.FullPath)
            {
                TreeNodeAdv child = FindChild(node, tag);
                if (child == null)
                    break;
                node = child;
            }
            dirtyNodes.Add(node);
            rowsDirty = true;
            if (updateCount == 0)
                Invalidate();
        }

        /// <summary>Reads again the children of every node that the model reported as changed.</summary>
        internal void SyncWithModel()
        {
            if (dirtyNodes.Count == 0)
                return;
            List<TreeNodeAdv> todo = dirtyNodes.Where(node => !HasDirtyAncestor(node) && IsAttached(node)).ToList();
            dirtyNodes.Clear();
            bool selectionLost = false;
            foreach (TreeNodeAdv node in todo)
                ReadChildren(node, GetPath(node), ref selectionLost);
            rowsDirty = true;
            if (selectionLost)
                OnSelectionChanged();
        }

        private bool HasDirtyAncestor(TreeNodeAdv node)
        {
            for (TreeNodeAdv parent = node.Parent; parent != null; parent = parent.Parent)
                if (dirtyNodes.Contains(parent))
                    return true;
            return false;
        }

        private bool IsAttached(TreeNodeAdv node)
        {
            while (node.Parent != null)
                node = node.Parent;
            return node == root;
        }

        /// <summary>
        /// Rebuilds the children of a node from the model, keeping the existing node (and so its
        /// expanded and selected state) of every model object that is still there.
        /// </summary>
        private void ReadChildren(TreeNodeAdv node, TreePath path, ref bool selectionLost)
        {
            int stamp = ++readStamp;
            var old = new List<TreeNodeAdv>(node.children);
            var byTag = new Dictionary<object, TreeNodeAdv>(ReferenceComparer.Instance);
            foreach (TreeNodeAdv child in old)
                if (child.Tag != null && !byTag.ContainsKey(child.Tag))
                    byTag.Add(child.Tag, child);

            node.children.Clear();
            if (model != null)
            {
                foreach (object tag in model.GetChildren(path))
                {
                    TreeNodeAdv child;
                    if (tag != null && byTag.TryGetValue(tag, out child))
                        byTag.Remove(tag);
                    else
                        child = new TreeNodeAdv(this, tag);
                    child.readStamp = stamp;
                    child.Parent = node;
                    node.children.Add(child);
                    var childPath = new TreePath(path, tag);
                    child.isLeaf = model.IsLeaf(childPath);
                    ReadChildren(child, childPath, ref selectionLost);
                }
            }

            foreach (TreeNodeAdv gone in old)
            {
                if (gone.readStamp == stamp)
                    continue;
                gone.Parent = null;
                Forget(gone, ref selectionLost);
            }
        }

        /// <summary>Drops a node that left the tree (and those under it) from the selection.</summary>
        private void Forget(TreeNodeAdv node, ref bool selectionLost)
        {
            // its edit ends first: the editor's hide handlers read the tree's current node
            if (node == editingNode)
                EndEdit(false);
            if (node.isSelected)
            {
                node.isSelected = false;
                selection.Remove(node);
                selectionLost = true;
            }
            if (node == currentNode)
                currentNode = null;
            if (node == selectionAnchor)
                selectionAnchor = null;
            foreach (TreeNodeAdv child in node.children)
                Forget(child, ref selectionLost);
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }

        #endregion

        #region Rows and scrolling

        /// <summary>Marks the rows as out of date; they are rebuilt when next painted or asked for.</summary>
        private void InvalidateRows()
        {
            rowsDirty = true;
            if (updateCount == 0)
                Invalidate();
        }

        /// <summary>Brings the list of rows on show (the expanded part of the tree) up to date.</summary>
        private void EnsureRows()
        {
            SyncWithModel();
            if (!rowsDirty)
                return;
            rowsDirty = false;
            rowStamp++;
            rows.Clear();
            AddRows(root);
            UpdateScrollBars();
        }

        private void AddRows(TreeNodeAdv parent)
        {
            foreach (TreeNodeAdv child in parent.children)
            {
                child.row = rows.Count;
                child.rowStamp = rowStamp;
                rows.Add(child);
                if (child.isExpanded)
                    AddRows(child);
            }
        }

        internal int GetRow(TreeNodeAdv node)
        {
            EnsureRows();
            return node.rowStamp == rowStamp ? node.row : -1;
        }

        private int HeaderHeight
        {
            get { return useColumns ? Font.Height + 7 : 0; }
        }

        /// <summary>The part of the client area where rows are drawn.</summary>
        private Rectangle ViewArea
        {
            get
            {
                int top = HeaderHeight;
                int width = ClientSize.Width - (vScroll.Visible ? vScroll.Width : 0);
                int height = ClientSize.Height - top - (hScroll.Visible ? hScroll.Height : 0);
                return new Rectangle(0, top, Math.Max(0, width), Math.Max(0, height));
            }
        }

        private int VisibleRowCount
        {
            get { return Math.Max(1, ViewArea.Height / RowHeight); }
        }

        private void SetFirstRow(int row)
        {
            row = Math.Max(0, Math.Min(row, rows.Count - VisibleRowCount));
            if (row == firstRow)
                return;
            EndEdit(true);
            firstRow = row;
            if (vScroll.Visible && vScroll.Value != row && row <= vScroll.Maximum)
                vScroll.Value = row;
            Invalidate();
        }

        private void SetHorizontalOffset(int offset)
        {
            offset = Math.Max(0, Math.Min(offset, contentWidth - ViewArea.Width));
            if (offset == hOffset)
                return;
            EndEdit(true);
            hOffset = offset;
            if (hScroll.Visible && hScroll.Value != offset && offset <= hScroll.Maximum)
                hScroll.Value = offset;
            Invalidate();
        }

        internal void OnColumnWidthChanged()
        {
            UpdateScrollBars();
            Invalidate();
        }

        /// <summary>Shows, hides and sizes the scroll bars for the rows and width there are.</summary>
        private void UpdateScrollBars()
        {
            int width = useColumns ? columns.Sum(c => c.Width) : contentWidth;
            if (useColumns)
                contentWidth = width;
            int rowsHeight = rows.Count * RowHeight;
            int client = ClientSize.Height - HeaderHeight;
            bool needV = false, needH = false;
            for (int pass = 0; pass < 2; pass++)
            {
                needV = rowsHeight > client - (needH ? hScroll.Height : 0);
                needH = hScrollBarVisible && width > ClientSize.Width - (needV ? vScroll.Width : 0);
            }

            vScroll.Visible = needV;
            hScroll.Visible = needH;
            vScroll.SetBounds(ClientSize.Width - vScroll.Width, 0, vScroll.Width,
                Math.Max(0, ClientSize.Height - (needH ? hScroll.Height : 0)));
            hScroll.SetBounds(0, ClientSize.Height - hScroll.Height,
                Math.Max(0, ClientSize.Width - (needV ? vScroll.Width : 0)), hScroll.Height);

            int visibleRows = VisibleRowCount;
            vScroll.Minimum = 0;
            vScroll.Maximum = Math.Max(0, rows.Count - 1);
            vScroll.LargeChange = visibleRows;
            vScroll.SmallChange = 1;
            firstRow = Math.Max(0, Math.Min(firstRow, rows.Count - visibleRows));
            if (!needV)
                firstRow = 0;
            vScroll.Value = Math.Min(firstRow, vScroll.Maximum);

            int viewWidth = Math.Max(1, ViewArea.Width);
            hScroll.Minimum = 0;
            hScroll.Maximum = Math.Max(0, width - 1);
            hScroll.LargeChange = viewWidth;
            hScroll.SmallChange = 10;
            hOffset = needH ? Math.Max(0, Math.Min(hOffset, width - viewWidth)) : 0;
            hScroll.Value = Math.Min(hOffset, hScroll.Maximum);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScrollBars();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            InvalidateRows();
        }

        #endregion

        /// <summary>A collection that tells its owner when items come and go.</summary>
        private sealed class OwnedCollection<T> : Collection<T>
        {
            private readonly Action<T> added;
            private readonly Action<T> removed;
            private readonly Action changed;

            public OwnedCollection(Action<T> added, Action<T> removed, Action changed)
            {
                this.added = added;
                this.removed = removed;
                this.changed = changed;
            }

            protected override void InsertItem(int index, T item)
            {
                base.InsertItem(index, item);
                added(item);
                changed();
            }

            protected override void RemoveItem(int index)
            {
                removed(this[index]);
                base.RemoveItem(index);
                changed();
            }

            protected override void SetItem(int index, T item)
            {
                removed(this[index]);
                base.SetItem(index, item);
                added(item);
                changed();
            }

            protected override void ClearItems()
            {
                foreach (T item in this)
                    removed(item);
                base.ClearItems();
                changed();
            }
        }
    }
}
