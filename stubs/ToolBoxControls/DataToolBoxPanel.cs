// Stand-in for ToolBoxControls (DataToolBoxPanel), written for Telvanor from its callers
// (Management's ManagmentToolBox): a scrolling panel that draws tiles (DataPanelItem) in a grid,
// coloured and labelled by their IDataPanelObject, grouped under group offsets; tiles are selected
// by click (Ctrl adds), dragged when MoveEnabled (snapped to the grid when "align to grid" is
// checked), zoomed with Ctrl+wheel or the context menu, and show their DataToolTip on hover.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ToolBoxControls
{
    public class DataToolBoxPanel : Panel
    {
        private const int Gap = 4;
        private const int MinCellWidth = 16;
        private const int MaxCellWidth = 256;
        private const int ZoomStep = 8;
        private const double HeightToWidth = 0.75;

        /// <summary>"Align to grid": dropped tiles snap to the grid.</summary>
        public readonly ToolStripMenuItem alignToGridMenuItem;

        /// <summary>The panel's own menu (grid, zoom, view); callers merge it into theirs.</summary>
        public readonly ContextMenuStrip defaultContextMenu;

        private readonly List<DataPanelItem> items = new List<DataPanelItem>();
        private readonly List<DataPanelItem> selected = new List<DataPanelItem>();
        private readonly Dictionary<Guid, GruopOffset> groups = new Dictionary<Guid, GruopOffset>();
        private readonly Dictionary<int, ToolStripMenuItem> viewMenuItems = new Dictionary<int, ToolStripMenuItem>();
        private readonly ToolTip toolTip = new ToolTip();
        private int cellWidth = 48;
        private int cellHeight = 36;
        private int view = 1;
        private Point dragStart;
        private Dictionary<DataPanelItem, Point> dragOrigins;
        private bool dragging;
        private DataPanelItem hoverItem;

        public DataToolBoxPanel()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            AutoScroll = true;
            MoveEnabled = true;
            SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);

            alignToGridMenuItem = new ToolStripMenuItem("Выравнивать по сетке") { CheckOnClick = true, Checked = true };
            var zoomIn = new ToolStripMenuItem("Увеличить", null, delegate { SetNewWidth(cellWidth + ZoomStep, false); });
            var zoomOut = new ToolStripMenuItem("Уменьшить", null, delegate { SetNewWidth(cellWidth - ZoomStep, false); });
            defaultContextMenu = new ContextMenuStrip();
            defaultContextMenu.Items.Add(alignToGridMenuItem);
            defaultContextMenu.Items.Add(new ToolStripSeparator());
            defaultContextMenu.Items.Add(zoomIn);
            defaultContextMenu.Items.Add(zoomOut);
            defaultContextMenu.Items.Add(new ToolStripSeparator());
            AddViewMenuItem(1, "Номера");
            AddViewMenuItem(2, "Описания");
            AddViewMenuItem(3, "Номера и описания");
            // The panel shows defaultContextMenu merged into a menu of its own, as owners do with their
            // menus, so that an owner's first ToolStripManager.RevertMerge(ContextMenuStrip) has a merge
            // to revert (Mono throws when there is none).
            var menu = new ContextMenuStrip();
            ToolStripManager.Merge(defaultContextMenu, menu);
            ContextMenuStrip = menu;
        }

        /// <summary>Raised after a zoom that a user made (Ctrl+wheel, the menu) or SetNewWidth(.., false).</summary>
        public event Action<ZoomDataEventArgs> ZoomChanged;

        /// <summary>Raised when the user picks a view in the menu.</summary>
        public event Action<int> ViewChanged;

        /// <summary>Raised at the start of each paint, before the tiles are drawn (unscrolled graphics).</summary>
        public event PaintEventHandler BeforePaint;

        /// <summary>Raised when a tile is clicked (the selection is already updated).</summary>
        public event Action<IDataPanelObject> ClickObject;

        /// <summary>Raised when a tile is double-clicked.</summary>
        public event Action<IDataPanelObject> DoubleClickObject;

        /// <summary>Raised when tiles were dragged to a new place.</summary>
        public event Action<ICollection<MovingDataPanelObject>> MoveObject;

        /// <summary>The tile width in pixels: the zoom.</summary>
        public int CellWidth { get { return cellWidth; } }

        /// <summary>The tile height in pixels (follows the width).</summary>
        public int CellHeight { get { return cellHeight; } }

        /// <summary>What the tiles show: 1 the number, 2 the text, other values number and text.</summary>
        public int View
        {
            get { return view; }
            set
            {
                view = value;
                foreach (KeyValuePair<int, ToolStripMenuItem> pair in viewMenuItems)
                    pair.Value.Checked = pair.Key == value;
                Invalidate();
            }
        }

        /// <summary>Tiles can be dragged.</summary>
        public bool MoveEnabled { get; set; }

        /// <summary>Height of the band above each group that the owner draws the group's caption in.</summary>
        public int GroupCaptionHeight { get; set; }

        /// <summary>Where each group (segment) starts.</summary>
        public Dictionary<Guid, GruopOffset> Groups { get { return groups; } }

        public IList<DataPanelItem> Items { get { return items.AsReadOnly(); } }

        public IList<IDataPanelObject> SelectedObjects
        {
            get { return selected.ConvertAll(i => i.DataObject); }
        }

        public void AddItem(DataPanelItem item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            items.Add(item);
            UpdateExtents();
            Invalidate();
        }

        public void Clear()
        {
            items.Clear();
            selected.Clear();
            hoverItem = null;
            toolTip.SetToolTip(this, null);
            UpdateExtents();
            Invalidate();
        }

        public void ClearSelection()
        {
            selected.Clear();
            Invalidate();
        }

        /// <summary>Selects the tiles whose objects have the ids of <paramref name="objects"/> and scrolls to the first.</summary>
        public void SelectItems(IEnumerable<IDataPanelObject> objects)
        {
            var ids = new HashSet<Guid>();
            foreach (IDataPanelObject o in objects) ids.Add(o.GetGuid());
            selected.Clear();
            foreach (DataPanelItem item in items)
                if (ids.Contains(item.DataObject.GetGuid())) selected.Add(item);
            if (selected.Count > 0) ScrollToItem(selected[0]);
            Invalidate();
        }

        /// <summary>Sets the tile width (the zoom) and rescales the tiles' places; raises ZoomChanged unless <paramref name="silent"/>.</summary>
        public void SetNewWidth(int width, bool silent)
        {
            if (width <= 0) width = 48;
            width = Math.Max(MinCellWidth, Math.Min(MaxCellWidth, width));
            if (width == cellWidth) return;
            int lastWidth = cellWidth, lastHeight = cellHeight;
            cellWidth = width;
            cellHeight = (int)Math.Round(width * HeightToWidth);
            foreach (DataPanelItem item in items)
            {
                GruopOffset group;
                int offset = groups.TryGetValue(item.GetGroupGuid(), out group) ? group.Offset : 0;
                item.Location = new Point(item.Location.X * cellWidth / lastWidth,
                    offset + (item.Location.Y - offset) * cellHeight / lastHeight);
            }
            UpdateExtents();
            Invalidate();
            if (!silent && ZoomChanged != null)
                ZoomChanged(new ZoomDataEventArgs(lastWidth, cellWidth, new List<MovingDataPanelObject>(items.ConvertAll(i => (MovingDataPanelObject)i))));
        }

        /// <summary>The width that the tiles take, at least the visible width.</summary>
        public int GetAllCellsWidth()
        {
            int right = ClientSize.Width;
            foreach (DataPanelItem item in items)
                right = Math.Max(right, item.Location.X + cellWidth + Gap);
            return right;
        }

        /// <summary>
        /// The next free grid place after <paramref name="lastLocation"/> (X &lt; 0: the start of its row), read in
        /// the caller's group coordinates, which lie GroupCaptionHeight × Groups.Count above the panel's.
        /// </summary>
        public Point GetEmptyLocation(Point lastLocation, DataPanelItem item)
        {
            int stepX = cellWidth + Gap, stepY = cellHeight + Gap;
            int columns = Math.Max(1, (ClientSize.Width - Gap) / stepX);
            int shift = GroupCaptionHeight * groups.Count;
            Point p = lastLocation.X < 0 ? new Point(Gap, lastLocation.Y) : Next(lastLocation, stepX, stepY, columns);
            for (int tries = 0; tries < 100000; tries++)
            {
                var rect = new Rectangle(p.X, p.Y + shift, cellWidth, cellHeight);
                bool free = true;
                foreach (DataPanelItem other in items)
                    if (other != item && rect.IntersectsWith(TileRect(other))) { free = false; break; }
                if (free) return p;
                p = Next(p, stepX, stepY, columns);
            }
            return p;
        }

        /// <summary>Recomputes the scroll range after tiles were placed and repaints.</summary>
        public void InitializeCells()
        {
            UpdateExtents();
            Invalidate();
        }

        private static Point Next(Point p, int stepX, int stepY, int columns)
        {
            int column = Math.Max(0, (p.X - Gap) / stepX) + 1;
            return column >= columns ? new Point(Gap, p.Y + stepY) : new Point(Gap + column * stepX, p.Y);
        }

        private void AddViewMenuItem(int value, string text)
        {
            var menuItem = new ToolStripMenuItem(text, null, delegate
            {
                View = value;
                ViewChanged?.Invoke(value);
            }) { Checked = value == view };
            viewMenuItems[value] = menuItem;
            defaultContextMenu.Items.Add(menuItem);
        }

        private Rectangle TileRect(DataPanelItem item)
        {
            int width = item.IsTimetable ? cellWidth * 3 + Gap * 2 : cellWidth;
            return new Rectangle(item.Location, new Size(width, cellHeight));
        }

        private void UpdateExtents()
        {
            int right = 0, bottom = 0;
            foreach (DataPanelItem item in items)
            {
                Rectangle r = TileRect(item);
                right = Math.Max(right, r.Right + Gap);
                bottom = Math.Max(bottom, r.Bottom + Gap);
            }
            AutoScrollMinSize = new Size(right, bottom);
        }

        private void ScrollToItem(DataPanelItem item)
        {
            Rectangle r = TileRect(item);
            Rectangle view = new Rectangle(-AutoScrollPosition.X, -AutoScrollPosition.Y, ClientSize.Width, ClientSize.Height);
            if (!view.Contains(r))
                AutoScrollPosition = new Point(Math.Max(0, r.X - Gap), Math.Max(0, r.Y - Gap - GroupCaptionHeight));
        }

        private DataPanelItem HitTest(Point clientPoint)
        {
            var p = new Point(clientPoint.X - AutoScrollPosition.X, clientPoint.Y - AutoScrollPosition.Y);
            for (int i = items.Count - 1; i >= 0; i--)
                if (TileRect(items[i]).Contains(p)) return items[i];
            return null;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            BeforePaint?.Invoke(this, e);
            Graphics g = e.Graphics;
            var state = g.Save();
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            foreach (DataPanelItem item in items)
                DrawTile(g, item, selected.Contains(item));
            g.Restore(state);
            base.OnPaint(e);
        }

        private void DrawTile(Graphics g, DataPanelItem item, bool isSelected)
        {
            Rectangle r = TileRect(item);
            Color color = item.DataObject.GetColor();
            if (color.IsEmpty) color = SystemColors.Control;
            using (var brush = new SolidBrush(color))
                g.FillRectangle(brush, r);
            using (var pen = new Pen(isSelected ? SystemColors.Highlight : ControlPaint.Dark(color), isSelected ? 3 : 1))
                g.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
            string text;
            if (view == 1 && !item.IsTimetable) text = item.DataObject.GetShortText();
            else if (view == 2 && !item.IsTimetable) text = item.DataObject.GetText();
            else text = item.DataObject.GetShortText() + "\n" + item.DataObject.GetText();
            Color textColor = color.GetBrightness() < 0.45f ? Color.White : Color.Black;
            Rectangle textRect = Rectangle.Inflate(r, -2, -2);
            TextRenderer.DrawText(g, text ?? string.Empty, Font, textRect, textColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak |
                TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            DataPanelItem hit = HitTest(e.Location);
            bool ctrl = (ModifierKeys & Keys.Control) == Keys.Control;
            if (hit == null)
            {
                if (!ctrl) ClearSelection();
                return;
            }
            if (ctrl && e.Button == MouseButtons.Left)
            {
                if (!selected.Remove(hit)) selected.Add(hit);
            }
            else if (!selected.Contains(hit))
            {
                selected.Clear();
                selected.Add(hit);
            }
            if (e.Button == MouseButtons.Left && MoveEnabled && selected.Contains(hit))
            {
                dragStart = e.Location;
                dragOrigins = new Dictionary<DataPanelItem, Point>();
                foreach (DataPanelItem item in selected) dragOrigins[item] = item.Location;
            }
            Invalidate();
            ClickObject?.Invoke(hit.DataObject);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragOrigins != null && (e.Button & MouseButtons.Left) != 0)
            {
                int dx = e.X - dragStart.X, dy = e.Y - dragStart.Y;
                if (!dragging && Math.Abs(dx) + Math.Abs(dy) < SystemInformation.DragSize.Width) return;
                dragging = true;
                foreach (KeyValuePair<DataPanelItem, Point> pair in dragOrigins)
                    pair.Key.Location = new Point(Math.Max(0, pair.Value.X + dx), Math.Max(0, pair.Value.Y + dy));
                Invalidate();
                return;
            }
            DataPanelItem hit = HitTest(e.Location);
            if (hit == hoverItem) return;
            hoverItem = hit;
            string text = null;
            if (hit != null)
            {
                DataToolTip tip = hit.DataObject.GetToolTip();
                text = tip != null ? tip.ToString() : null;
            }
            toolTip.SetToolTip(this, text);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (dragOrigins == null) return;
            List<DataPanelItem> moved = new List<DataPanelItem>(dragOrigins.Keys);
            dragOrigins = null;
            if (!dragging) return;
            dragging = false;
            if (alignToGridMenuItem.Checked)
            {
                int stepX = cellWidth + Gap, stepY = cellHeight + Gap;
                foreach (DataPanelItem item in moved)
                {
                    GruopOffset group;
                    int offset = groups.TryGetValue(item.GetGroupGuid(), out group) ? group.Offset : 0;
                    int x = Gap + (int)Math.Round((item.Location.X - Gap) / (double)stepX) * stepX;
                    int y = offset + (int)Math.Round((item.Location.Y - offset) / (double)stepY) * stepY;
                    item.Location = new Point(Math.Max(0, x), Math.Max(0, y));
                }
            }
            UpdateExtents();
            Invalidate();
            MoveObject?.Invoke(moved.ConvertAll(i => (MovingDataPanelObject)i));
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            hoverItem = null;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            DataPanelItem hit = HitTest(e.Location);
            if (hit != null && e.Button == MouseButtons.Left)
                DoubleClickObject?.Invoke(hit.DataObject);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if ((ModifierKeys & Keys.Control) == Keys.Control)
            {
                SetNewWidth(cellWidth + Math.Sign(e.Delta) * ZoomStep, false);
                return;
            }
            base.OnMouseWheel(e);
            Invalidate();
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                toolTip.Dispose();
                defaultContextMenu.Dispose();
                ContextMenuStrip?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
