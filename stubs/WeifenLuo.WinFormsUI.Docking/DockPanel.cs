// Stand-in for WeifenLuo.WinFormsUI.Docking, written for Telvanor from its callers:
// the control that lays out docked contents. Areas DockLeft / DockRight / DockTop / DockBottom
// (each sized by its portion, with a splitter to drag) surround the document area; an area holds
// panes stacked along it, a pane shows its contents as tabs. Auto-hide contents are tabs on a
// strip at the panel's edge that slide the content out when clicked; floating contents live in
// their own tool windows. Activation (focus or click) sets ActiveContent / ActiveDocument.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    public partial class DockPanel : Control
    {
        const int SplitterSize = 4, MinAreaSize = 24, StripSize = 22;
        static readonly DockState[] Edges = { DockState.DockLeft, DockState.DockRight, DockState.DockTop, DockState.DockBottom };
        static readonly DockState[] AutoHideEdges = { DockState.DockLeftAutoHide, DockState.DockRightAutoHide, DockState.DockTopAutoHide, DockState.DockBottomAutoHide };

        readonly List<IDockContent> _contents = new List<IDockContent>();
        readonly List<DockPane> _panes = new List<DockPane>();
        readonly Dictionary<DockState, Splitter> _splitters = new Dictionary<DockState, Splitter>();
        readonly Dictionary<DockState, Rectangle> _areas = new Dictionary<DockState, Rectangle>();
        readonly Dictionary<DockState, int> _areaBase = new Dictionary<DockState, int>();
        readonly Dictionary<DockState, Rectangle> _strips = new Dictionary<DockState, Rectangle>();
        readonly List<(Rectangle Rect, DockContent Content, bool Vertical)> _stripTabs = new List<(Rectangle, DockContent, bool)>();
        Rectangle _documentArea;
        DockContent _activeContent, _activeDocument;
        DockPane _autoHideShown;
        double _left = 0.25, _right = 0.25, _top = 0.25, _bottom = 0.25;

        public DockPanel()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            Contents = new DockContentCollection(_contents);
            Panes = new ReadOnlyCollection<DockPane>(_panes);
            foreach (var s in Edges) _splitters[s] = new Splitter(this, s);
            SuspendLayout();
            foreach (var s in Edges) Controls.Add(_splitters[s]);
            ResumeLayout(false);
        }

        public event EventHandler ActiveContentChanged;
        public event EventHandler ActiveDocumentChanged;
        public event EventHandler<DockContentEventArgs> ContentAdded;
        public event EventHandler<DockContentEventArgs> ContentRemoved;

        /// <summary>Every content that has this panel, shown or hidden, in the order they joined.</summary>
        [Browsable(false)]
        public DockContentCollection Contents { get; }
        [Browsable(false)]
        public ReadOnlyCollection<DockPane> Panes { get; }
        [Browsable(false)]
        public IEnumerable<IDockContent> Documents => _contents.Where(c => c.DockHandler.DockState == DockState.Document);
        [Browsable(false)]
        public IDockContent ActiveContent => _activeContent;
        [Browsable(false)]
        public IDockContent ActiveDocument => _activeDocument;
        [Browsable(false)]
        public DockPane ActivePane => _activeContent?.Pane;
        [Browsable(false)]
        public DockPane ActiveDocumentPane => _activeDocument?.Pane;

        [DefaultValue(DocumentStyle.DockingMdi)]
        public DocumentStyle DocumentStyle { get; set; } = DocumentStyle.DockingMdi;

        /// <summary>Size of an edge area: a share of the panel (&lt;= 1) or pixels (&gt; 1).</summary>
        [DefaultValue(0.25)] public double DockLeftPortion { get => _left; set { _left = CheckPortion(value); PerformLayout(); } }
        [DefaultValue(0.25)] public double DockRightPortion { get => _right; set { _right = CheckPortion(value); PerformLayout(); } }
        [DefaultValue(0.25)] public double DockTopPortion { get => _top; set { _top = CheckPortion(value); PerformLayout(); } }
        [DefaultValue(0.25)] public double DockBottomPortion { get => _bottom; set { _bottom = CheckPortion(value); PerformLayout(); } }

        /// <summary>
        /// Each portion is checked on its own, so two fractional portions of one axis may add up to
        /// more than 1; DockPanel Suite, on setting one, lowers the opposite side's fractional
        /// portion so that the pair adds up to at most 1.
        /// </summary>
        static double CheckPortion(double v)
        {
            if (double.IsNaN(v) || v <= 0) throw new ArgumentOutOfRangeException(nameof(v), "A portion must be positive.");
            return v;
        }

        double GetPortion(DockState s) =>
            s == DockState.DockLeft ? _left : s == DockState.DockRight ? _right : s == DockState.DockTop ? _top : _bottom;

        void SetPortion(DockState s, double v)
        {
            if (s == DockState.DockLeft) _left = v; else if (s == DockState.DockRight) _right = v;
            else if (s == DockState.DockTop) _top = v; else _bottom = v;
        }

        // ---- contents and panes (called by DockContent / DockPane) ------------------------

        internal void AddContent(DockContent c)
        {
            if (_contents.Contains(c)) return;
            _contents.Add(c);
            c.Enter += OnContentEnter;
            ContentAdded?.Invoke(this, new DockContentEventArgs(c));
        }

        internal void RemoveContent(DockContent c)
        {
            c.Pane?.RemoveContent(c);
            if (!_contents.Remove(c)) return;
            c.Enter -= OnContentEnter;
            c.Detached();
            Forget(c);
            ContentRemoved?.Invoke(this, new DockContentEventArgs(c));
        }

        void OnContentEnter(object sender, EventArgs e)
        {
            if (sender is DockContent c) ActivateContent(c, false);
        }

        internal void ContentHidden(DockContent c)
        {
            c.Pane?.Refresh(false);
            Forget(c);
        }

        internal void ContentLeftPane(DockContent c, DockPane pane) => Forget(c);

        /// <summary>A content stopped showing: it can no longer be the active one.</summary>
        void Forget(DockContent c)
        {
            if (_autoHideShown != null && (_autoHideShown.IsDisposed || _autoHideShown.IsHidden)) _autoHideShown = null;
            if (_activeContent == c)
            {
                _activeContent = null;
                ActiveContentChanged?.Invoke(this, EventArgs.Empty);
            }
            if (_activeDocument == c)
            {
                _activeDocument = _panes.Where(p => p.DockState == DockState.Document)
                    .SelectMany(p => p.DisplayingContents).OfType<DockContent>().FirstOrDefault(x => x != c);
                ActiveDocumentChanged?.Invoke(this, EventArgs.Empty);
            }
            PerformLayout();
            Invalidate();
        }

        internal DockPane CreatePane(DockState state, Rectangle? floatBounds, DockPane relativeTo, bool before)
        {
            DockPane pane;
            if (state == DockState.Float)
            {
                var fw = new FloatWindow(this, floatBounds ?? new Rectangle(100, 100, 300, 250));
                pane = fw.Pane;
            }
            else
            {
                pane = new DockPane(this, state, null);
                Controls.Add(pane);
            }
            int at = relativeTo == null ? -1 : _panes.IndexOf(relativeTo);
            if (at < 0) _panes.Add(pane); else _panes.Insert(before ? at : at + 1, pane);
            return pane;
        }

        internal DockPane FindOrCreatePane(DockContent c, DockState state, Rectangle? floatBounds)
        {
            if (state == DockState.Float) return CreatePane(state, floatBounds ?? DefaultFloatBounds(c), null, false);
            if (DockStates.IsAutoHide(state)) return CreatePane(state, null, null, false);
            // Each call for an auto-hide place creates a new pane, and a docked place takes its
            // last pane; DockPanel Suite, when showing a content in a place, reuses the activated
            // pane there, else the first one, auto-hide places included.
            return _panes.LastOrDefault(p => p.DockState == state) ?? CreatePane(state, null, null, false);
        }

        Rectangle DefaultFloatBounds(DockContent c)
        {
            int w = Math.Max(c.Width, 200), h = Math.Max(c.Height + 24, 150);
            var screen = IsHandleCreated ? RectangleToScreen(ClientRectangle) : new Rectangle(0, 0, 800, 600);
            return new Rectangle(screen.X + (screen.Width - w) / 2, screen.Y + (screen.Height - h) / 2, w, h);
        }

        internal void RemovePane(DockPane pane)
        {
            _panes.Remove(pane);
            if (_autoHideShown == pane) _autoHideShown = null;
            if (pane.FloatWindow != null) pane.FloatWindow.CloseByPanel();
            else { Controls.Remove(pane); pane.Dispose(); }
            PerformLayout();
        }

        // ---- activation -----------------------------------------------------------------

        internal void ActivateContent(DockContent c, bool focus)
        {
            if (c.Pane == null || c.IsHidden || c.DockPanel != this) return;
            c.Pane.ActiveContent = c;
            var slide = DockStates.IsAutoHide(c.DockState) ? c.Pane : null;
            if (_autoHideShown != slide) { _autoHideShown = slide; PerformLayout(); }
            if (_activeContent != c)
            {
                var old = _activeContent?.Pane;
                _activeContent = c;
                old?.Invalidate();
                c.Pane.Invalidate();
                ActiveContentChanged?.Invoke(this, EventArgs.Empty);
            }
            if (c.DockState == DockState.Document && _activeDocument != c)
            {
                _activeDocument = c;
                ActiveDocumentChanged?.Invoke(this, EventArgs.Empty);
            }
            if (!focus) return;
            if (c.Pane.FloatWindow != null && c.Pane.FloatWindow.Visible) c.Pane.FloatWindow.Activate();
            if (!c.ContainsFocus && c.Visible && !c.SelectNextControl(null, true, true, true, true)) c.Focus();
        }

        // ---- layout ---------------------------------------------------------------------

        List<DockPane> ShownPanes(DockState s) => _panes.Where(p => p.DockState == s && !p.IsHidden).ToList();

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            var r = ClientRectangle;
            _strips.Clear();
            _stripTabs.Clear();
            foreach (var s in AutoHideEdges) r = LayoutStrip(s, r);

            foreach (var s in Edges)
            {
                var shown = ShownPanes(s);
                if (!_splitters.TryGetValue(s, out var sp)) continue;
                if (shown.Count == 0) { sp.Visible = false; _areas.Remove(s); continue; }
                bool across = s == DockState.DockLeft || s == DockState.DockRight;
                int dim = across ? r.Width : r.Height;
                double portion = GetPortion(s);
                int size = portion <= 1 ? (int)(dim * portion) : (int)portion;
                size = Math.Max(Math.Min(size, dim - SplitterSize - MinAreaSize), Math.Min(MinAreaSize, dim));
                size = Math.Max(size, 0);
                _areaBase[s] = dim;
                Rectangle area, split;
                switch (s)
                {
                    case DockState.DockLeft:
                        area = new Rectangle(r.X, r.Y, size, r.Height);
                        split = new Rectangle(area.Right, r.Y, SplitterSize, r.Height);
                        r = Rectangle.FromLTRB(split.Right, r.Y, Math.Max(split.Right, r.Right), r.Bottom);
                        break;
                    case DockState.DockRight:
                        area = new Rectangle(r.Right - size, r.Y, size, r.Height);
                        split = new Rectangle(area.X - SplitterSize, r.Y, SplitterSize, r.Height);
                        r = Rectangle.FromLTRB(r.X, r.Y, Math.Max(r.X, split.X), r.Bottom);
                        break;
                    case DockState.DockTop:
                        area = new Rectangle(r.X, r.Y, r.Width, size);
                        split = new Rectangle(r.X, area.Bottom, r.Width, SplitterSize);
                        r = Rectangle.FromLTRB(r.X, split.Bottom, r.Right, Math.Max(split.Bottom, r.Bottom));
                        break;
                    default:
                        area = new Rectangle(r.X, r.Bottom - size, r.Width, size);
                        split = new Rectangle(r.X, area.Y - SplitterSize, r.Width, SplitterSize);
                        r = Rectangle.FromLTRB(r.X, r.Y, r.Right, Math.Max(r.Y, split.Y));
                        break;
                }
                _areas[s] = area;
                sp.Bounds = split;
                sp.Visible = true;
                Stack(shown, area, across);
            }
            _documentArea = r;
            Stack(ShownPanes(DockState.Document), r, false);

            foreach (var p in _panes)
            {
                if (p.FloatWindow != null) { p.FloatWindow.RefreshVisible(); continue; }
                if (p.IsHidden) { p.Visible = false; continue; }
                if (!DockStates.IsAutoHide(p.DockState)) continue;
                if (p != _autoHideShown || !_strips.ContainsKey(p.DockState)) { p.Visible = false; continue; }
                p.Bounds = SlideBounds(p);
                p.Visible = true;
                p.BringToFront();
            }
            Invalidate();
        }

        /// <summary>Panes of one area share it equally, one below (across) or beside the other.</summary>
        static void Stack(List<DockPane> panes, Rectangle area, bool vertical)
        {
            // Panes of one area always get equal shares, with a 2-pixel gap after the first and no
            // splitter between them; in DockPanel Suite nested panes keep their own proportions,
            // which the user can drag.
            int n = panes.Count;
            for (int i = 0; i < n; i++)
            {
                var p = panes[i];
                p.Bounds = vertical
                    ? Rectangle.FromLTRB(area.X, area.Y + area.Height * i / n + (i > 0 ? 2 : 0), area.Right, area.Y + area.Height * (i + 1) / n)
                    : Rectangle.FromLTRB(area.X + area.Width * i / n + (i > 0 ? 2 : 0), area.Y, area.X + area.Width * (i + 1) / n, area.Bottom);
                p.Visible = true;
            }
        }

        Rectangle LayoutStrip(DockState s, Rectangle r)
        {
            var items = _panes.Where(p => p.DockState == s).SelectMany(p => p.DisplayingContents).OfType<DockContent>().ToList();
            if (items.Count == 0) return r;
            Rectangle strip;
            switch (s)
            {
                case DockState.DockLeftAutoHide: strip = new Rectangle(r.X, r.Y, StripSize, r.Height); r = Rectangle.FromLTRB(strip.Right, r.Y, r.Right, r.Bottom); break;
                case DockState.DockRightAutoHide: strip = new Rectangle(r.Right - StripSize, r.Y, StripSize, r.Height); r = Rectangle.FromLTRB(r.X, r.Y, strip.X, r.Bottom); break;
                case DockState.DockTopAutoHide: strip = new Rectangle(r.X, r.Y, r.Width, StripSize); r = Rectangle.FromLTRB(r.X, strip.Bottom, r.Right, r.Bottom); break;
                default: strip = new Rectangle(r.X, r.Bottom - StripSize, r.Width, StripSize); r = Rectangle.FromLTRB(r.X, r.Y, r.Right, strip.Y); break;
            }
            _strips[s] = strip;
            bool vertical = s == DockState.DockLeftAutoHide || s == DockState.DockRightAutoHide;
            int pos = (vertical ? strip.Y : strip.X) + 2;
            foreach (var c in items)
            {
                int len = TextRenderer.MeasureText(c.TabText ?? "", Font).Width + 16;
                var tab = vertical ? new Rectangle(strip.X + 2, pos, StripSize - 4, len) : new Rectangle(pos, strip.Y + 2, len, StripSize - 4);
                _stripTabs.Add((tab, c, vertical));
                pos += len + 4;
            }
            return r;
        }

        Rectangle SlideBounds(DockPane p)
        {
            var strip = _strips[p.DockState];
            double portion = (p.ActiveContent as DockContent)?.AutoHidePortion ?? 0.25;
            var client = ClientRectangle;
            bool vertical = p.DockState == DockState.DockLeftAutoHide || p.DockState == DockState.DockRightAutoHide;
            int dim = vertical ? client.Width : client.Height;
            int size = Math.Max(MinAreaSize, Math.Min(dim - StripSize, portion <= 1 ? (int)(dim * portion) : (int)portion));
            switch (p.DockState)
            {
                case DockState.DockLeftAutoHide: return new Rectangle(strip.Right, strip.Y, size, strip.Height);
                case DockState.DockRightAutoHide: return new Rectangle(strip.X - size, strip.Y, size, strip.Height);
                case DockState.DockTopAutoHide: return new Rectangle(strip.X, strip.Bottom, strip.Width, size);
                default: return new Rectangle(strip.X, strip.Y - size, strip.Width, size);
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            PerformLayout();
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            var form = FindForm();
            if (form != null) { form.VisibleChanged -= OnFormVisibleChanged; form.VisibleChanged += OnFormVisibleChanged; }
        }

        void OnFormVisibleChanged(object sender, EventArgs e) => PerformLayout();

        // ---- painting and the auto-hide strips -------------------------------------------

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(SystemColors.Control);
            if (ShownPanes(DockState.Document).Count == 0)
                using (var b = new SolidBrush(SystemColors.AppWorkspace)) g.FillRectangle(b, _documentArea);
            using (var line = new Pen(SystemColors.ControlDark))
                foreach (var t in _stripTabs)
                {
                    var r = t.Rect;
                    bool open = _autoHideShown != null && _autoHideShown.ActiveContent == t.Content;
                    using (var b = new SolidBrush(open ? SystemColors.Window : SystemColors.ControlLight)) g.FillRectangle(b, r);
                    g.DrawRectangle(line, r.X, r.Y, r.Width - 1, r.Height - 1);
                    using (var f = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
                    using (var tb = new SolidBrush(SystemColors.ControlText))
                    {
                        if (!t.Vertical) { g.DrawString(t.Content.TabText ?? "", Font, tb, r, f); continue; }
                        var state = g.Save();   // text running downwards along a side strip
                        g.TranslateTransform(r.Right, r.Y);
                        g.RotateTransform(90);
                        g.DrawString(t.Content.TabText ?? "", Font, tb, new RectangleF(0, 0, r.Height, r.Width), f);
                        g.Restore(state);
                    }
                }
        }

        /// <summary>
        /// Auto-hide contents slide out only when their strip tab is clicked; DockPanel Suite also
        /// slides them out when the mouse hovers over the tab.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            var hit = _stripTabs.FirstOrDefault(t => t.Rect.Contains(e.Location)).Content;
            if (hit == null)
            {
                if (_autoHideShown != null) { _autoHideShown = null; PerformLayout(); }
                return;
            }
            if (_autoHideShown == hit.Pane && hit.Pane.ActiveContent == hit) { _autoHideShown = null; PerformLayout(); }
            else hit.Activate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                foreach (var p in _panes.Where(p => p.FloatWindow != null).ToList()) p.FloatWindow.CloseByPanel();
            base.Dispose(disposing);
        }

        /// <summary>The bar between an edge area and the rest; dragging it changes the area's portion.</summary>
        sealed class Splitter : Control
        {
            readonly DockPanel _panel;
            readonly DockState _state;
            bool _dragging;

            public Splitter(DockPanel panel, DockState state)
            {
                _panel = panel;
                _state = state;
                BackColor = SystemColors.Control;
                Cursor = state == DockState.DockLeft || state == DockState.DockRight ? Cursors.VSplit : Cursors.HSplit;
                Visible = false;
            }

            protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); if (e.Button == MouseButtons.Left) { _dragging = true; Capture = true; } }
            protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); _dragging = false; Capture = false; }

            /// <summary>
            /// The area is resized and repainted on every mouse move; DockPanel Suite draws an
            /// outline of the splitter while dragging and resizes only on release.
            /// </summary>
            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                if (!_dragging || !_panel._areas.TryGetValue(_state, out var area)) return;
                var p = _panel.PointToClient(PointToScreen(e.Location));
                int size;
                switch (_state)
                {
                    case DockState.DockLeft: size = p.X - area.X; break;
                    case DockState.DockRight: size = area.Right - p.X; break;
                    case DockState.DockTop: size = p.Y - area.Y; break;
                    default: size = area.Bottom - p.Y; break;
                }
                int dim = _panel._areaBase.TryGetValue(_state, out var d) ? d : 1;
                size = Math.Max(MinAreaSize, Math.Min(size, dim - SplitterSize - MinAreaSize));
                double old = _panel.GetPortion(_state);
                _panel.SetPortion(_state, old <= 1 ? Math.Max(0.01, Math.Min(1.0, size / (double)Math.Max(1, dim))) : size);
                _panel.PerformLayout();
                _panel.Update();
            }
        }
    }
}
