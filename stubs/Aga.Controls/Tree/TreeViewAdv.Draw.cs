// Stand-in for Aga.Controls (TreeViewAdv), written for Telvanor from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    /// <summary>This file: laying out and painting the rows and the column header.</summary>
    public partial class TreeViewAdv
    {
        private static readonly Color InactiveSelectionColor = Color.FromArgb(217, 217, 217);

        /// <summary>Where the parts of one row go, in client coordinates.</summary>
        private sealed class RowLayout
        {
            public Rectangle Expander;
            public readonly List<KeyValuePair<NodeControl, Rectangle>> Controls = new List<KeyValuePair<NodeControl, Rectangle>>();

            /// <summary>The area the node controls cover, or the expander's right edge when there are none.</summary>
            public Rectangle ContentBounds
            {
                get
                {
                    Rectangle bounds = Rectangle.Empty;
                    foreach (var pair in Controls)
                        if (pair.Value.Width > 0)
                            bounds = bounds.IsEmpty ? pair.Value : Rectangle.Union(bounds, pair.Value);
                    return bounds.IsEmpty ? new Rectangle(Expander.Right, Expander.Y, 1, Expander.Height) : bounds;
                }
            }
        }

        /// <summary>
        /// Lays one row out: the expander after the indentation, then the node controls from left to right
        /// (with columns, each control in its own column, the indentation in the first one).
        /// </summary>
        private RowLayout LayoutRow(TreeNodeAdv node, int top, DrawContext context)
        {
            var layout = new RowLayout();
            int height = RowHeight;
            int level = Math.Max(0, node.Level - 1);
            if (!useColumns)
            {
                int x = -hOffset + level * indent;
                layout.Expander = new Rectangle(x, top, ExpanderWidth, height);
                PlaceControls(node, nodeControls, x + ExpanderWidth, int.MaxValue, top, context, layout);
                return layout;
            }

            int left = -hOffset;
            bool first = true;
            foreach (TreeColumn column in columns)
            {
                int start = left, right = left + column.Width;
                if (first)
                {
                    start += level * indent;
                    layout.Expander = new Rectangle(start, top, ExpanderWidth, height);
                    start += ExpanderWidth;
                    first = false;
                }
                TreeColumn current = column;
                PlaceControls(node, nodeControls.Where(c => c.ParentColumn == current), start, right, top, context, layout);
                left = right;
            }
            return layout;
        }

        private void PlaceControls(TreeNodeAdv node, IEnumerable<NodeControl> controls, int x, int right, int top,
            DrawContext context, RowLayout layout)
        {
            int height = RowHeight;
            int count = layout.Controls.Count;
            foreach (NodeControl control in controls)
            {
                if (!control.IsVisible(node))
                    continue;
                context.Bounds = new Rectangle(x, top, 0, height);
                Size size = control.MeasureSize(node, context);
                x += control.LeftMargin;
                int width = Math.Max(0, Math.Min(size.Width, right - x));
                layout.Controls.Add(new KeyValuePair<NodeControl, Rectangle>(control, new Rectangle(x, top, width, height)));
                x += width;
            }
            // In a column the last text takes the rest of the column (it is cut there, not before).
            if (right != int.MaxValue && layout.Controls.Count > count)
            {
                var last = layout.Controls[layout.Controls.Count - 1];
                if (last.Key is NodeTextBox && right > last.Value.X)
                    layout.Controls[layout.Controls.Count - 1] = new KeyValuePair<NodeControl, Rectangle>(last.Key,
                        new Rectangle(last.Value.X, top, right - last.Value.X, height));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            EnsureRows();
            Graphics g = e.Graphics;
            Rectangle view = ViewArea;
            var context = new DrawContext { Graphics = g, Font = Font };
            int height = RowHeight;
            int widest = 0;

            g.SetClip(view);
            for (int row = firstRow; row < rows.Count; row++)
            {
                int top = view.Top + (row - firstRow) * height;
                if (top >= view.Bottom)
                    break;
                widest = Math.Max(widest, DrawRow(g, rows[row], top, view, context) + hOffset);
            }
            DrawDropMark(g, view, context);
            DrawDraggedNodes(g);
            g.ResetClip();

            if (useColumns)
                DrawHeader(g);
            if (vScroll.Visible && hScroll.Visible)
                g.FillRectangle(SystemBrushes.Control, vScroll.Left, hScroll.Top, vScroll.Width, hScroll.Height);
            base.OnPaint(e);

            if (!useColumns && widest != contentWidth)
            {
                contentWidth = widest;
                UpdateScrollBars();
            }
        }

        /// <summary>Paints one row and returns its right edge.</summary>
        private int DrawRow(Graphics g, TreeNodeAdv node, int top, Rectangle view, DrawContext context)
        {
            RowLayout layout = LayoutRow(node, top, context);
            Rectangle content = layout.ContentBounds;
            bool showSelection = node.isSelected && (Focused || !hideSelection);
            context.DrawSelection = showSelection && Focused;

            Rectangle highlight = fullRowSelect ? new Rectangle(view.Left, top, view.Width, RowHeight) : content;
            if (showSelection)
            {
                using (var brush = new SolidBrush(Focused ? SystemColors.Highlight : InactiveSelectionColor))
                    g.FillRectangle(brush, highlight);
            }
            if (node == currentNode && Focused && selectionMode != TreeSelectionMode.Single)
                ControlPaint.DrawFocusRectangle(g, highlight);

            if (showLines)
                DrawLines(g, node, layout.Expander);
            if (node.CanExpand)
                DrawExpander(g, layout.Expander, node.isExpanded);

            int right = layout.Expander.Right;
            foreach (var pair in layout.Controls)
            {
                if (pair.Value.Width <= 0)
                    continue;
                context.Bounds = pair.Value;
                g.SetClip(Rectangle.Intersect(pair.Value, view));
                pair.Key.Draw(node, context);
                right = Math.Max(right, pair.Value.Right);
            }
            g.SetClip(view);
            return right;
        }

        private void DrawExpander(Graphics g, Rectangle area, bool expanded)
        {
            int cx = area.X + area.Width / 2, cy = area.Y + area.Height / 2;
            var box = new Rectangle(cx - 4, cy - 4, 8, 8);
            g.FillRectangle(SystemBrushes.Window, box);
            g.DrawRectangle(SystemPens.ControlDark, box);
            g.DrawLine(SystemPens.ControlText, cx - 2, cy, cx + 2, cy);
            if (!expanded)
                g.DrawLine(SystemPens.ControlText, cx, cy - 2, cx, cy + 2);
        }

        /// <summary>The dotted lines joining a node to its parent and to its siblings below.</summary>
        private void DrawLines(Graphics g, TreeNodeAdv node, Rectangle expander)
        {
            using (var pen = new Pen(lineColor) { DashStyle = DashStyle.Dot })
            {
                int cx = expander.X + expander.Width / 2, cy = expander.Y + expander.Height / 2;
                TreeNodeAdv parent = node.Parent;
                int index = node.Index;
                bool hasNext = parent != null && index < parent.children.Count - 1;
                bool firstOfAll = parent == root && index == 0;
                g.DrawLine(pen, cx, firstOfAll ? cy : expander.Top, cx, hasNext ? expander.Bottom : cy);
                g.DrawLine(pen, cx, cy, expander.Right, cy);

                int x = cx;
                for (TreeNodeAdv ancestor = parent; ancestor != null && ancestor != root; ancestor = ancestor.Parent)
                {
                    x -= indent;
                    TreeNodeAdv above = ancestor.Parent;
                    if (above != null && ancestor.Index < above.children.Count - 1)
                        g.DrawLine(pen, x, expander.Top, x, expander.Bottom);
                }
            }
        }

        private void DrawHeader(Graphics g)
        {
            int height = HeaderHeight;
            int width = ClientSize.Width - (vScroll.Visible ? vScroll.Width : 0);
            g.FillRectangle(SystemBrushes.Control, 0, 0, width, height);
            int x = -hOffset;
            foreach (TreeColumn column in columns)
            {
                var cell = new Rectangle(x, 0, column.Width, height);
                Rectangle text = Rectangle.Inflate(cell, -4, 0);
                if (column.SortOrder != SortOrder.None)
                {
                    text.Width -= 12;
                    int ax = cell.Right - 12, ay = height / 2;
                    Point[] arrow = column.SortOrder == SortOrder.Ascending
                        ? new[] { new Point(ax, ay + 2), new Point(ax + 8, ay + 2), new Point(ax + 4, ay - 2) }
                        : new[] { new Point(ax, ay - 2), new Point(ax + 8, ay - 2), new Point(ax + 4, ay + 2) };
                    g.FillPolygon(SystemBrushes.ControlDark, arrow);
                }
                TextRenderer.DrawText(g, column.Header ?? string.Empty, Font, text, SystemColors.ControlText,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine |
                    TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                g.DrawLine(SystemPens.ControlDark, cell.Right - 1, 3, cell.Right - 1, height - 4);
                x += column.Width;
            }
            g.DrawLine(SystemPens.ControlDark, 0, height - 1, width, height - 1);
        }

        /// <summary>The mark for the drop position: a frame round the node, or a line above or below it.</summary>
        private void DrawDropMark(Graphics g, Rectangle view, DrawContext context)
        {
            TreeNodeAdv node = dropPosition.Node;
            if (!dragOver || node == null)
                return;
            int row = GetRow(node);
            if (row < firstRow)
                return;
            int top = view.Top + (row - firstRow) * RowHeight;
            if (top >= view.Bottom)
                return;
            Rectangle content = LayoutRow(node, top, context).ContentBounds;
            using (var pen = new Pen(DragDropMarkColor, 2))
            {
                switch (dropPosition.Position)
                {
                    case NodePosition.Inside:
                        g.DrawRectangle(pen, content.X, top + 1, Math.Max(1, content.Width - 1), RowHeight - 2);
                        break;
                    case NodePosition.Before:
                        g.DrawLine(pen, content.X, top + 1, view.Right, top + 1);
                        break;
                    case NodePosition.After:
                        g.DrawLine(pen, content.X, top + RowHeight - 1, view.Right, top + RowHeight - 1);
                        break;
                }
            }
        }

        /// <summary>With <see cref="DisplayDraggingNodes"/>, the text of the dragged nodes beside the mouse.</summary>
        private void DrawDraggedNodes(Graphics g)
        {
            if (!DisplayDraggingNodes || !dragOver || draggedNodes == null)
                return;
            int y = dragPoint.Y + 12;
            foreach (TreeNodeAdv node in draggedNodes.Take(5))
            {
                TextRenderer.DrawText(g, node.ToString(), Font, new Point(dragPoint.X + 16, y), SystemColors.GrayText);
                y += Font.Height;
            }
        }
    }
}
