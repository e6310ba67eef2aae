// Stand-in for WeifenLuo.WinFormsUI.Docking, written for Telvanor from its callers:
// a pane shows several contents in one place as tabs. Tool panes have a caption (text of the
// active content, close button) and a tab strip at the bottom when they hold more than one
// content; document panes have the tab strip on top. Right-click on a tab or caption offers the
// places the content may move to; a double-click on the caption floats / re-docks it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    public class DockPane : Control
    {
        const int CaptionHeight = 20, ToolStripHeight = 22, DocStripHeight = 24, ButtonSize = 16;

        readonly List<IDockContent> _list = new List<IDockContent>();
        readonly List<KeyValuePair<Rectangle, DockContent>> _tabs = new List<KeyValuePair<Rectangle, DockContent>>();
        DockContent _active;
        Rectangle _caption, _strip, _body, _close;

        internal DockPane(DockPanel panel, DockState state, FloatWindow floatWindow)
        {
            DockPanel = panel;
            DockState = state;
            FloatWindow = floatWindow;
            Contents = new DockContentCollection(_list);
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = SystemColors.Control;
            Visible = false;
        }

        public DockPanel DockPanel { get; }
        public DockState DockState { get; }
        internal FloatWindow FloatWindow { get; }
        /// <summary>All contents of the pane, hidden ones included, in tab order.</summary>
        public DockContentCollection Contents { get; }
        public IEnumerable<IDockContent> DisplayingContents => _list.Where(c => !c.DockHandler.IsHidden);
        public bool IsActivated => DockPanel.ActivePane == this;
        public bool IsHidden => !DisplayingContents.Any();

        public IDockContent ActiveContent
        {
            get => _active;
            set
            {
                var c = value as DockContent;
                // A content that is not in this pane, or is hidden, is silently ignored here;
                // DockPanel Suite throws InvalidOperationException when ActiveContent is set to a
                // content the pane does not display.
                if (c != null && (!_list.Contains(c) || c.IsHidden)) return;
                if (_active == c) return;
                _active = c;
                FloatWindow?.UpdateText();
                PerformLayout();
                Invalidate();
            }
        }

        bool IsDocument => DockState == DockState.Document;
        bool HasCaption => !IsDocument && DockState != DockState.Float;

        // ---- contents -------------------------------------------------------------------

        internal void InsertContent(DockContent c, int index)
        {
            c.Pane = this;
            if (index < 0 || index > _list.Count) index = _list.Count;
            _list.Insert(index, c);
            c.Visible = false;
            if (c.TopLevel) c.TopLevel = false;
            c.FormBorderStyle = FormBorderStyle.None;
            c.Dock = DockStyle.None;
            Controls.Add(c);
            PerformLayout();
        }

        internal void MoveContent(DockContent c, int index)
        {
            _list.Remove(c);
            _list.Insert(Math.Max(0, Math.Min(index, _list.Count)), c);
            PerformLayout(); Invalidate();
        }

        internal void RemoveContent(DockContent c)
        {
            if (!_list.Remove(c)) return;
            c.Pane = null;
            c.Visible = false;
            Controls.Remove(c);
            if (_active == c) _active = null;
            DockPanel.ContentLeftPane(c, this);
            if (_list.Count == 0) DockPanel.RemovePane(this);
            else { PerformLayout(); Invalidate(); }
        }

        /// <summary>Called when a content of this pane was hidden: pick another active one, relayout.</summary>
        internal void Refresh(bool layoutPanel)
        {
            if (_active != null && _active.IsHidden) _active = null;
            if (_active == null) _active = DisplayingContents.OfType<DockContent>().FirstOrDefault();
            FloatWindow?.UpdateText();
            PerformLayout();
            Invalidate();
            if (layoutPanel) DockPanel.PerformLayout();
        }

        // ---- layout and painting --------------------------------------------------------

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (_active == null || _active.IsHidden)
                _active = DisplayingContents.OfType<DockContent>().FirstOrDefault();
            var shown = DisplayingContents.OfType<DockContent>().ToList();
            var r = ClientRectangle;
            _caption = _strip = _close = Rectangle.Empty;
            if (HasCaption)
            {
                _caption = new Rectangle(r.X, r.Y, r.Width, CaptionHeight);
                _close = new Rectangle(_caption.Right - ButtonSize - 3, _caption.Y + (CaptionHeight - ButtonSize) / 2, ButtonSize, ButtonSize);
                r = new Rectangle(r.X, r.Y + CaptionHeight, r.Width, Math.Max(0, r.Height - CaptionHeight));
            }
            if (IsDocument && shown.Count > 0)
            {
                _strip = new Rectangle(r.X, r.Y, r.Width, DocStripHeight);
                _close = new Rectangle(_strip.Right - ButtonSize - 3, _strip.Y + (DocStripHeight - ButtonSize) / 2, ButtonSize, ButtonSize);
                r = new Rectangle(r.X, r.Y + DocStripHeight, r.Width, Math.Max(0, r.Height - DocStripHeight));
            }
            else if (!IsDocument && shown.Count > 1)
            {
                _strip = new Rectangle(r.X, r.Bottom - ToolStripHeight, r.Width, ToolStripHeight);
                r = new Rectangle(r.X, r.Y, r.Width, Math.Max(0, r.Height - ToolStripHeight));
            }
            _body = IsDocument ? new Rectangle(r.X + 1, r.Y, Math.Max(0, r.Width - 2), Math.Max(0, r.Height - 1)) : r;
            LayoutTabs(shown);
            // a pane the panel has not placed yet has no room: its contents are sized and shown once it has
            if (_body.Width <= 0 || _body.Height <= 0) return;
            foreach (DockContent c in _list)
            {
                if (c == _active && !c.IsHidden)
                {
                    c.Bounds = _body;
                    if (!c.Visible) c.Visible = true;
                }
                else if (c.Visible) c.Visible = false;
            }
        }

        void LayoutTabs(List<DockContent> shown)
        {
            _tabs.Clear();
            if (_strip.IsEmpty || shown.Count == 0) return;
            int avail = _strip.Width - 4 - (IsDocument ? ButtonSize + 8 : 0);
            var widths = shown.Select(c => TextRenderer.MeasureText(c.TabText ?? "", Font).Width + 16).ToList();
            int total = widths.Sum();
            if (total > avail && total > 0)
                widths = widths.Select(w => Math.Max(24, w * avail / total)).ToList();
            int x = _strip.X + 2;
            for (int i = 0; i < shown.Count; i++)
            {
                var rect = IsDocument
                    ? new Rectangle(x, _strip.Y + 3, widths[i], _strip.Height - 3)
                    : new Rectangle(x, _strip.Y, widths[i], _strip.Height - 3);
                _tabs.Add(new KeyValuePair<Rectangle, DockContent>(rect, shown[i]));
                x += widths[i];
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(SystemColors.Control);
            bool activated = IsActivated;
            if (!_caption.IsEmpty)
            {
                var back = activated ? SystemColors.ActiveCaption : SystemColors.ControlDark;
                var fore = activated ? SystemColors.ActiveCaptionText : SystemColors.ControlText;
                using (var b = new SolidBrush(back)) g.FillRectangle(b, _caption);
                var text = new Rectangle(_caption.X + 4, _caption.Y, _caption.Width - ButtonSize - 10, _caption.Height);
                TextRenderer.DrawText(g, _active?.Text ?? "", Font, text, fore,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                // Only a close button is drawn on the caption; DockPanel Suite's tool window
                // caption also has auto-hide and options buttons.
                if (ShowClose) DrawCross(g, _close, fore);
            }
            if (!_strip.IsEmpty)
            {
                using (var line = new Pen(SystemColors.ControlDark))
                {
                    if (IsDocument)
                    {
                        var back = activated ? SystemColors.ActiveCaption : SystemColors.ControlDark;
                        using (var b = new SolidBrush(back)) g.FillRectangle(b, _strip.X, _strip.Bottom - 2, _strip.Width, 2);
                    }
                    foreach (var t in _tabs)
                    {
                        bool sel = t.Value == _active;
                        var r = t.Key;
                        using (var b = new SolidBrush(sel ? SystemColors.Window : SystemColors.Control)) g.FillRectangle(b, r);
                        g.DrawRectangle(line, r.X, r.Y, r.Width - 1, r.Height - 1);
                        TextRenderer.DrawText(g, t.Value.TabText ?? "", Font, r, SystemColors.ControlText,
                            TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                    }
                    if (IsDocument && ShowClose) DrawCross(g, _close, SystemColors.ControlText);
                }
            }
            if (IsDocument)
                using (var line = new Pen(SystemColors.ControlDark))
                    g.DrawRectangle(line, 0, _body.Y - 1, Width - 1, Height - _body.Y);
        }

        bool ShowClose => _active != null && _active.CloseButtonVisible && _active.CloseButton && !_close.IsEmpty;

        static void DrawCross(Graphics g, Rectangle r, Color color)
        {
            using (var p = new Pen(color, 2))
            {
                g.DrawLine(p, r.X + 4, r.Y + 4, r.Right - 5, r.Bottom - 5);
                g.DrawLine(p, r.Right - 5, r.Y + 4, r.X + 4, r.Bottom - 5);
            }
        }

        // ---- mouse --------------------------------------------------------------------

        DockContent TabAt(Point p) => _tabs.FirstOrDefault(t => t.Key.Contains(p)).Value;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            var tab = TabAt(e.Location);
            if (e.Button == MouseButtons.Middle && tab != null && IsDocument) { tab.DockHandler.Close(); return; }
            if (e.Button == MouseButtons.Left && ShowClose && _close.Contains(e.Location)) { _active.DockHandler.Close(); return; }
            // Nothing can be dragged from a tab or caption here; DockPanel Suite lets a content be
            // dragged by its tab or caption onto dock indicators to move it.
            var target = tab ?? (_caption.Contains(e.Location) || _strip.Contains(e.Location) ? _active : null);
            if (target == null) return;
            target.Activate();
            // Right-click on a tab or caption opens this built-in menu of places; DockPanel Suite
            // shows the content's own TabPageContextMenu or TabPageContextMenuStrip instead, if
            // one is set.
            if (e.Button == MouseButtons.Right) ShowMenu(target, e.Location);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (e.Button != MouseButtons.Left || _active == null || !_caption.Contains(e.Location) || _close.Contains(e.Location)) return;
            if (!_active.AllowEndUserDocking) return;
            var c = _active;
            // Only the active content is floated, and a floating pane has no caption to
            // double-click, so nothing re-docks this way; in DockPanel Suite a caption
            // double-click floats the whole pane, docks a floating pane back, and on an auto-hide
            // pane only hides the slid-out window.
            if (c.IsAllowed(DockState.Float))
                try { c.DockState = DockState.Float; c.Activate(); } catch (InvalidOperationException) { }
        }

        ContextMenuStrip _menu;

        protected override void Dispose(bool disposing)
        {
            if (disposing) _menu?.Dispose();
            base.Dispose(disposing);
        }

        void ShowMenu(DockContent c, Point at)
        {
            var menu = new ContextMenuStrip();
            void Add(string text, DockState s)
            {
                var item = menu.Items.Add(text);
                item.Enabled = c.AllowEndUserDocking && c.IsAllowed(s) && c.DockState != s;
                item.Click += (o, a) => { try { c.DockState = s; c.Activate(); } catch (InvalidOperationException) { } };
            }
            Add("Float", DockState.Float);
            Add("Dock Left", DockState.DockLeft);
            Add("Dock Right", DockState.DockRight);
            Add("Dock Top", DockState.DockTop);
            Add("Dock Bottom", DockState.DockBottom);
            Add("Document", DockState.Document);
            if (DockStates.IsAutoHide(c.DockState))
                Add("Dock (no auto hide)", DockStates.FromAutoHide(c.DockState));
            else if (DockStates.ToAutoHide(c.DockState) != c.DockState)
                Add("Auto Hide", DockStates.ToAutoHide(c.DockState));
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add("Hide").Click += (o, a) => c.Hide();
            var close = menu.Items.Add("Close");
            close.Enabled = c.CloseButton;
            close.Click += (o, a) => c.DockHandler.Close();
            _menu?.Dispose();
            _menu = menu;
            menu.Show(this, at);
        }
    }
}
