// Stand-in for Aga.Controls (TreeViewAdv), written for Telvanor from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    /// <summary>This file: mouse, keyboard, drag and drop, tooltips and in-place editing.</summary>
    public partial class TreeViewAdv
    {
        private readonly Timer editTimer = new Timer();
        private ToolTip toolTip;
        private string toolTipText;

        private Point mouseDownPoint;
        private TreeNodeAdv mouseDownNode;
        private TreeNodeAdv pendingSelectOnly;
        private bool dragStarted;
        private TreeNodeAdv editCandidateNode;
        private NodeTextBox editCandidateControl;

        private TreeColumn resizingColumn;
        private int resizeStartX;
        private int resizeStartWidth;
        private bool headerCursor;

        private bool dragOver;
        private Point dragPoint;
        private TreeNodeAdv[] draggedNodes;
        private DateTime lastAutoScroll;

        private string searchText = string.Empty;
        private DateTime lastSearchKey;

        private TextBox editor;
        private TreeNodeAdv editingNode;
        private NodeTextBox editingControl;
        private bool endingEdit;

        private void InitializeInput()
        {
            editTimer.Tick += EditTimer_Tick;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                editTimer.Dispose();
                toolTip?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Hit testing

        private struct HitInfo
        {
            public TreeNodeAdv Node;
            public NodeControl Control;
            public bool OnExpander;
        }

        private HitInfo HitTest(Point point)
        {
            var hit = new HitInfo { Node = GetNodeAt(point) };
            if (hit.Node == null)
                return hit;
            int top = ViewArea.Top + (GetRow(hit.Node) - firstRow) * RowHeight;
            using (Graphics g = CreateGraphics())
            {
                RowLayout layout = LayoutRow(hit.Node, top, new DrawContext { Graphics = g, Font = Font });
                hit.OnExpander = hit.Node.CanExpand && layout.Expander.Contains(point);
                foreach (var pair in layout.Controls)
                {
                    if (pair.Value.Contains(point))
                    {
                        hit.Control = pair.Key;
                        break;
                    }
                }
            }
            return hit;
        }

        /// <summary>The column whose right edge in the header is under the point, for resizing.</summary>
        private TreeColumn ColumnDividerAt(Point point)
        {
            if (!useColumns || point.Y >= HeaderHeight)
                return null;
            int x = -hOffset;
            foreach (TreeColumn column in columns)
            {
                x += column.Width;
                if (Math.Abs(point.X - x) <= 3)
                    return column;
            }
            return null;
        }

        #endregion

        #region Mouse

        protected override void OnMouseDown(MouseEventArgs e)
        {
            editTimer.Stop();
            editCandidateNode = null;
            EndEdit(true);
            if (!Focused)
                Focus();
            dragStarted = false;
            pendingSelectOnly = null;
            mouseDownNode = null;

            TreeColumn divider = ColumnDividerAt(e.Location);
            if (divider != null && e.Button == MouseButtons.Left)
            {
                resizingColumn = divider;
                resizeStartX = e.X;
                resizeStartWidth = divider.Width;
                base.OnMouseDown(e);
                return;
            }

            HitInfo hit = HitTest(e.Location);
            if (hit.Node != null)
            {
                if (hit.OnExpander)
                {
                    if (e.Button == MouseButtons.Left)
                        hit.Node.IsExpanded = !hit.Node.IsExpanded;
                }
                else
                {
                    bool wasOnlySelected = hit.Node.isSelected && selection.Count == 1;
                    var args = new TreeNodeAdvMouseEventArgs(e, hit.Node, hit.Control);
                    if (hit.Control != null)
                        hit.Control.MouseDown(args);
                    if (!args.Handled)
                    {
                        mouseDownPoint = e.Location;
                        mouseDownNode = hit.Node;
                        SelectOnMouseDown(hit.Node, e.Button);
                        var textBox = hit.Control as NodeTextBox;
                        if (wasOnlySelected && textBox != null && textBox.EditEnabled && e.Button == MouseButtons.Left &&
                            e.Clicks == 1 && ModifierKeys == Keys.None)
                        {
                            editCandidateNode = hit.Node;
                            editCandidateControl = textBox;
                        }
                    }
                }
            }
            base.OnMouseDown(e);
        }

        private void SelectOnMouseDown(TreeNodeAdv node, MouseButtons button)
        {
            Keys keys = ModifierKeys;
            bool multi = selectionMode != TreeSelectionMode.Single;
            if (button != MouseButtons.Left)
            {
                // Another button (a context menu, say) works on the selection if the node is in it.
                if (node.isSelected)
                    currentNode = node;
                else
                    SelectOnly(node);
                Invalidate();
            }
            else if (multi && (keys & Keys.Control) != 0)
            {
                ToggleSelection(node);
            }
            else if (multi && (keys & Keys.Shift) != 0 && selectionAnchor != null)
            {
                SelectRange(selectionAnchor, node);
            }
            else if (node.isSelected && selection.Count > 1)
            {
                // Keep the selection for a drag; a plain click selects the node alone on mouse up.
                currentNode = node;
                pendingSelectOnly = node;
                Invalidate();
            }
            else
            {
                SelectOnly(node);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (resizingColumn != null)
            {
                resizingColumn.Width = Math.Max(8, resizeStartWidth + e.X - resizeStartX);
                base.OnMouseMove(e);
                return;
            }
            UpdateHeaderCursor(e.Location);

            if (e.Button == MouseButtons.Left && mouseDownNode != null && !dragStarted)
            {
                Size dragSize = SystemInformation.DragSize;
                if (Math.Abs(e.X - mouseDownPoint.X) > dragSize.Width / 2 || Math.Abs(e.Y - mouseDownPoint.Y) > dragSize.Height / 2)
                    StartDrag();
            }
            UpdateToolTip(e.Location);
            base.OnMouseMove(e);
        }

        /// <summary>Raises ItemDrag for the selected nodes; the handler usually calls DoDragDrop.</summary>
        private void StartDrag()
        {
            dragStarted = true;
            pendingSelectOnly = null;
            editCandidateNode = null;
            TreeNodeAdv node = mouseDownNode;
            mouseDownNode = null;
            if (node == null || !node.isSelected)
                return;
            draggedNodes = selection.ToArray();
            try
            {
                OnItemDrag(new ItemDragEventArgs(MouseButtons.Left, draggedNodes));
            }
            finally
            {
                draggedNodes = null;
                dragOver = false;
                Invalidate();
            }
        }

        private void UpdateHeaderCursor(Point point)
        {
            bool overDivider = ColumnDividerAt(point) != null;
            if (overDivider && !headerCursor)
            {
                headerCursor = true;
                Cursor = Cursors.VSplit;
            }
            else if (!overDivider && headerCursor)
            {
                headerCursor = false;
                Cursor = Cursors.Default;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (resizingColumn != null)
            {
                resizingColumn = null;
                base.OnMouseUp(e);
                return;
            }
            if (pendingSelectOnly != null && !dragStarted)
                SelectOnly(pendingSelectOnly);
            pendingSelectOnly = null;
            if (editCandidateNode != null && !dragStarted && e.Button == MouseButtons.Left)
            {
                // A second click on the selected node edits it, unless it turns out to be a double click.
                editTimer.Interval = Math.Max(1, SystemInformation.DoubleClickTime);
                editTimer.Start();
            }
            else
            {
                editCandidateNode = null;
            }
            mouseDownNode = null;
            base.OnMouseUp(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (!dragStarted && NodeMouseClick != null)
            {
                HitInfo hit = HitTest(e.Location);
                if (hit.Node != null && !hit.OnExpander)
                    OnNodeMouseClick(new TreeNodeAdvMouseEventArgs(e, hit.Node, hit.Control));
            }
            base.OnMouseClick(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            editTimer.Stop();
            editCandidateNode = null;
            HitInfo hit = HitTest(e.Location);
            if (hit.Node != null && !hit.OnExpander)
            {
                var args = new TreeNodeAdvMouseEventArgs(e, hit.Node, hit.Control);
                OnNodeMouseDoubleClick(args);
                if (!args.Handled && hit.Node.Parent != null && hit.Node.CanExpand)
                    hit.Node.IsExpanded = !hit.Node.IsExpanded;
            }
            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            EnsureRows();
            int lines = SystemInformation.MouseWheelScrollLines > 0 ? SystemInformation.MouseWheelScrollLines : 3;
            int steps = e.Delta / 120 != 0 ? e.Delta / 120 : Math.Sign(e.Delta);
            SetFirstRow(firstRow - steps * lines);
            base.OnMouseWheel(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        private void UpdateToolTip(Point point)
        {
            string text = null;
            IToolTipProvider provider = DefaultToolTipProvider;
            if (provider != null)
            {
                HitInfo hit = HitTest(point);
                if (hit.Node != null && hit.Control != null)
                    text = provider.GetToolTip(hit.Node, hit.Control);
            }
            if (text == toolTipText)
                return;
            toolTipText = text;
            if (toolTip == null)
            {
                if (string.IsNullOrEmpty(text))
                    return;
                toolTip = new ToolTip();
            }
            toolTip.SetToolTip(this, text ?? string.Empty);
        }

        #endregion

        #region Keyboard

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageUp:
                case Keys.PageDown:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
                return;
            EnsureRows();
            if (rows.Count == 0)
                return;
            TreeNodeAdv current = currentNode != null && GetRow(currentNode) >= 0 ? currentNode : null;
            int row = current != null ? GetRow(current) : -1;
            TreeNodeAdv target = null;
            switch (e.KeyCode)
            {
                case Keys.Up:
                    target = rows[Math.Max(0, row - 1)];
                    break;
                case Keys.Down:
                    target = rows[Math.Min(rows.Count - 1, row + 1)];
                    break;
                case Keys.Home:
                    target = rows[0];
                    break;
                case Keys.End:
                    target = rows[rows.Count - 1];
                    break;
                case Keys.PageUp:
                    target = rows[Math.Max(0, row - VisibleRowCount)];
                    break;
                case Keys.PageDown:
                    target = rows[Math.Min(rows.Count - 1, Math.Max(0, row) + VisibleRowCount)];
                    break;
                case Keys.Left:
                    if (current == null)
                        target = rows[0];
                    else if (current.CanExpand && current.isExpanded)
                        current.IsExpanded = false;
                    else if (current.Parent != root)
                        target = current.Parent;
                    break;
                case Keys.Right:
                    if (current == null)
                        target = rows[0];
                    else if (current.CanExpand && !current.isExpanded)
                        current.IsExpanded = true;
                    else if (current.CanExpand)
                        target = current.children[0];
                    break;
                case Keys.Add:
                    current?.Expand();
                    break;
                case Keys.Subtract:
                    if (current != null)
                        current.IsExpanded = false;
                    break;
                case Keys.Multiply:
                    if (current != null)
                        SetExpanded(current, true, false);
                    break;
                case Keys.F2:
                    if (current != null)
                        BeginEdit(current, nodeControls.OfType<NodeTextBox>().FirstOrDefault(c => c.EditEnabled));
                    break;
                case Keys.Space:
                    NodeCheckBox box = current == null ? null
                        : nodeControls.OfType<NodeCheckBox>().FirstOrDefault(c => c.EditEnabled && c.IsVisible(current));
                    if (box == null)
                        return;
                    box.Toggle(current);
                    e.SuppressKeyPress = true;
                    break;
                default:
                    return;
            }
            e.Handled = true;
            if (target == null)
                return;
            if (e.Shift && selectionMode != TreeSelectionMode.Single && selectionAnchor != null)
            {
                SelectRange(selectionAnchor, target);
            }
            else if (e.Control && selectionMode != TreeSelectionMode.Single)
            {
                currentNode = target;
                Invalidate();
            }
            else
            {
                SelectOnly(target);
            }
            ScrollTo(target);
        }

        /// <summary>Incremental search: the typed letters find the next row whose text starts with them.</summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || char.IsControl(e.KeyChar))
                return;
            List<NodeTextBox> searchable = nodeControls.OfType<NodeTextBox>().Where(c => c.IncrementalSearchEnabled).ToList();
            EnsureRows();
            if (searchable.Count == 0 || rows.Count == 0)
                return;
            DateTime now = DateTime.Now;
            if ((now - lastSearchKey).TotalMilliseconds > 1000)
                searchText = string.Empty;
            lastSearchKey = now;
            if (searchText.Length == 0 && char.IsWhiteSpace(e.KeyChar))
                return;
            searchText += e.KeyChar;

            int start = currentNode != null ? Math.Max(0, GetRow(currentNode)) : 0;
            if (searchText.Length == 1)
                start++;
            for (int i = 0; i < rows.Count; i++)
            {
                TreeNodeAdv node = rows[(start + i) % rows.Count];
                if (searchable.Any(c => c.GetText(node).StartsWith(searchText, StringComparison.CurrentCultureIgnoreCase)))
                {
                    SelectOnly(node);
                    ScrollTo(node);
                    break;
                }
            }
            e.Handled = true;
        }

        #endregion

        #region Drag and drop

        protected override void OnDragEnter(DragEventArgs e)
        {
            UpdateDropPosition(e);
            base.OnDragEnter(e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            UpdateDropPosition(e);
            AutoScrollWhileDragging();
            base.OnDragOver(e);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            dragOver = false;
            dropPosition = new DropPosition();
            Invalidate();
            base.OnDragLeave(e);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            UpdateDropPosition(e);
            try
            {
                base.OnDragDrop(e);
            }
            finally
            {
                dragOver = false;
                Invalidate();
            }
        }

        /// <summary>
        /// The drop position under the mouse: the upper quarter of a row means before the node, the lower
        /// quarter after it, the rest inside it; below the last row there is no node.
        /// </summary>
        private void UpdateDropPosition(DragEventArgs e)
        {
            Point point = PointToClient(new Point(e.X, e.Y));
            dragOver = true;
            dragPoint = point;
            var position = new DropPosition();
            TreeNodeAdv node = GetNodeAt(point);
            if (node != null)
            {
                int height = RowHeight;
                int offset = (point.Y - ViewArea.Top) % height;
                position.Node = node;
                position.Position = offset < height / 4 ? NodePosition.Before
                    : offset >= height - height / 4 ? NodePosition.After
                    : NodePosition.Inside;
            }
            dropPosition = position;
            Invalidate();
        }

        private void AutoScrollWhileDragging()
        {
            DateTime now = DateTime.Now;
            if ((now - lastAutoScroll).TotalMilliseconds < 100)
                return;
            Rectangle view = ViewArea;
            if (dragPoint.Y < view.Top + RowHeight)
                SetFirstRow(firstRow - 1);
            else if (dragPoint.Y > view.Bottom - RowHeight)
                SetFirstRow(firstRow + 1);
            else
                return;
            lastAutoScroll = now;
        }

        #endregion

        #region In-place editing

        private void EditTimer_Tick(object sender, EventArgs e)
        {
            editTimer.Stop();
            TreeNodeAdv node = editCandidateNode;
            NodeTextBox control = editCandidateControl;
            editCandidateNode = null;
            editCandidateControl = null;
            if (node != null && node.isSelected && IsAttached(node))
                BeginEdit(node, control);
        }

        /// <summary>Opens a text box over the node's text; EditorShowing may cancel it.</summary>
        internal void BeginEdit(TreeNodeAdv node, NodeTextBox control)
        {
            EndEdit(true);
            if (node == null || control == null || !control.EditEnabled || !IsAttached(node))
                return;
            currentNode = node;
            if (!control.OnEditorShowing())
                return;
            EnsureVisible(node);

            Rectangle bounds = Rectangle.Empty;
            int top = ViewArea.Top + (GetRow(node) - firstRow) * RowHeight;
            using (Graphics g = CreateGraphics())
            {
                RowLayout layout = LayoutRow(node, top, new DrawContext { Graphics = g, Font = Font });
                foreach (var pair in layout.Controls)
                    if (pair.Key == control)
                        bounds = pair.Value;
            }
            if (bounds.Height == 0)
            {
                // The control is not on this row (hidden, or in no column): nothing to edit.
                control.OnEditorHided();
                return;
            }

            int right = useColumns ? bounds.Right : ViewArea.Right;
            editingNode = node;
            editingControl = control;
            editor = new TextBox { BorderStyle = BorderStyle.FixedSingle, Font = Font, Text = control.GetText(node) };
            int height = editor.PreferredHeight;
            editor.SetBounds(bounds.X, bounds.Y + (bounds.Height - height) / 2, Math.Max(60, right - bounds.X), height);
            editor.KeyDown += Editor_KeyDown;
            editor.LostFocus += (s, e) => EndEdit(true);
            Controls.Add(editor);
            editor.Focus();
            editor.SelectAll();
        }

        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                EndEdit(e.KeyCode == Keys.Enter);
                Focus();
            }
        }

        /// <summary>Closes the editor, writing the text to the bound property when <paramref name="apply"/>.</summary>
        internal void EndEdit(bool apply)
        {
            if (editor == null || endingEdit)
                return;
            endingEdit = true;
            TextBox box = editor;
            TreeNodeAdv node = editingNode;
            NodeTextBox control = editingControl;
            editor = null;
            editingNode = null;
            editingControl = null;
            try
            {
                if (apply && box.Text != control.GetText(node))
                    control.SetValue(node, box.Text);
            }
            finally
            {
                Controls.Remove(box);
                box.Dispose();
                endingEdit = false;
                control.OnEditorHided();
                Invalidate();
            }
        }

        #endregion
    }
}
