// Stand-in for WeifenLuo.WinFormsUI.Docking, written for Telvanor from its callers:
// a Form that a DockPanel hosts (TopLevel = false while docked, borderless, inside a DockPane).
// It keeps its own dock state: the place it is shown at (VisibleState) and whether it is hidden.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    public class DockContent : Form, IDockContent
    {
        readonly DockContentHandler _handler;
        DockPanel _panel;
        DockState _visibleState = DockState.Unknown;
        DockState _lastDocked = DockState.Unknown;
        bool _isHidden = true;
        string _tabText;
        bool _closeButtonVisible = true;
        bool _closeButton = true;

        public DockContent()
        {
            _handler = new DockContentHandler(this);
            DockAreas = DockAreas.Float | DockAreas.DockLeft | DockAreas.DockRight |
                        DockAreas.DockTop | DockAreas.DockBottom | DockAreas.Document;
            ShowHint = DockState.Unknown;
            AllowEndUserDocking = true;
            AutoHidePortion = 0.25;
        }

        [Browsable(false)]
        public DockContentHandler DockHandler => _handler;

        public event EventHandler DockStateChanged;

        // ---- properties -------------------------------------------------------------------

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DockPanel DockPanel
        {
            get => _panel;
            set
            {
                if (_panel == value) return;
                var before = DockState;
                if (_panel != null) _panel.RemoveContent(this);
                _panel = null;
                _visibleState = DockState.Unknown;
                _isHidden = true;
                if (value != null)
                {
                    _panel = value;
                    value.AddContent(this);
                }
                if (before != DockState) OnDockStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>The pane the content sits in (kept while the content is hidden).</summary>
        [Browsable(false)]
        public DockPane Pane { get; internal set; }

        /// <summary>Hidden while hidden; otherwise the place it is shown at.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DockState DockState
        {
            get => _isHidden && _visibleState != DockState.Unknown ? DockState.Hidden : _visibleState;
            set
            {
                if (value == DockState.Hidden) { IsHidden = true; return; }
                if (_panel == null) throw new InvalidOperationException("Set DockPanel before DockState.");
                if (value == DockState.Unknown)
                {
                    var before = DockState;
                    Pane?.RemoveContent(this);
                    _visibleState = DockState.Unknown; _isHidden = true;
                    if (before != DockState) OnDockStateChanged(EventArgs.Empty);
                    return;
                }
                SetState(value, null, -1, null);
            }
        }

        /// <summary>The place the content is (or was last) shown at.</summary>
        [Browsable(false)]
        public DockState VisibleState => _visibleState;

        [DefaultValue(true)]
        public bool IsHidden
        {
            get => _isHidden;
            set
            {
                if (_panel == null || _isHidden == value) { _isHidden = value; return; }
                if (!value)
                {
                    if (_visibleState == DockState.Unknown) SetState(DefaultShowState(), null, -1, null);
                    else SetState(_visibleState, null, -1, null);
                    return;
                }
                _isHidden = true;
                _panel.ContentHidden(this);
                OnDockStateChanged(EventArgs.Empty);
            }
        }

        public DockAreas DockAreas { get; set; }
        [DefaultValue(DockState.Unknown)]
        public DockState ShowHint { get; set; }
        [DefaultValue(false)]
        public bool HideOnClose { get; set; }
        [DefaultValue(true)]
        public bool AllowEndUserDocking { get; set; }
        /// <summary>Width or height of the slid-out auto-hide window: a share of the panel (&lt;= 1) or pixels.</summary>
        [DefaultValue(0.25)]
        public double AutoHidePortion { get; set; }

        [DefaultValue(true)]
        public bool CloseButton { get => _closeButton; set { _closeButton = value; Pane?.Invalidate(); } }
        [DefaultValue(true)]
        public bool CloseButtonVisible { get => _closeButtonVisible; set { _closeButtonVisible = value; Pane?.Invalidate(); } }

        /// <summary>The text of the content's tab; falls back to Text.</summary>
        public string TabText
        {
            get => string.IsNullOrEmpty(_tabText) ? Text : _tabText;
            set { _tabText = value; Pane?.PerformLayout(); Pane?.Invalidate(); }
        }

        [Browsable(false)]
        public bool IsActivated => _panel != null && _panel.ActiveContent == this;
        [Browsable(false)]
        public bool IsFloat => DockState == DockState.Float;

        internal string PersistString => GetPersistString();
        internal DockState LastDockedState => _lastDocked;

        /// <summary>What SaveAsXml writes for this content; LoadFromXml hands it back (as a GUID).</summary>
        protected virtual string GetPersistString() => GetType().ToString();

        protected virtual void OnDockStateChanged(EventArgs e) => DockStateChanged?.Invoke(this, e);

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Pane?.PerformLayout();
            Pane?.Invalidate();
            Pane?.FloatWindow?.UpdateText();
        }

        // ---- showing, docking, hiding ------------------------------------------------------

        public void Show(DockPanel dockPanel)
        {
            if (dockPanel == null) throw new ArgumentNullException(nameof(dockPanel));
            DockPanel = dockPanel;
            SetState(_visibleState != DockState.Unknown ? _visibleState : DefaultShowState(), null, -1, null);
            Activate();
        }

        public void Show(DockPanel dockPanel, DockState dockState)
        {
            if (dockPanel == null) throw new ArgumentNullException(nameof(dockPanel));
            DockPanel = dockPanel;
            DockState = dockState;
            if (!_isHidden) Activate();
        }

        /// <summary>Shows the content floating, in its own window at the given screen bounds.</summary>
        public void Show(DockPanel dockPanel, Rectangle floatWindowBounds)
        {
            if (dockPanel == null) throw new ArgumentNullException(nameof(dockPanel));
            DockPanel = dockPanel;
            SetState(DockState.Float, null, -1, floatWindowBounds);
            Activate();
        }

        public void FloatAt(Rectangle floatWindowBounds)
        {
            if (_panel == null) throw new InvalidOperationException("The content has no DockPanel.");
            SetState(DockState.Float, null, -1, floatWindowBounds);
        }

        /// <summary>Docks into a new pane at an edge of the panel (Fill: the document area).</summary>
        public void DockTo(DockPanel panel, DockStyle dockStyle)
        {
            if (panel == null) throw new ArgumentNullException(nameof(panel));
            DockPanel = panel;
            var state = DockStates.FromStyle(dockStyle);
            CheckArea(state);
            SetState(state, panel.CreatePane(state, null, null, false), -1, null);
        }

        /// <summary>Fill: joins the pane's tabs at contentIndex; other styles: a new pane beside it.</summary>
        public void DockTo(DockPane pane, DockStyle dockStyle, int contentIndex)
        {
            if (pane == null) throw new ArgumentNullException(nameof(pane));
            if (dockStyle == DockStyle.None) throw new ArgumentException("DockStyle.None", nameof(dockStyle));
            if (pane.DockPanel != _panel) DockPanel = pane.DockPanel;
            CheckArea(pane.DockState);
            if (dockStyle == DockStyle.Fill || pane.DockState == DockState.Float || DockStates.IsAutoHide(pane.DockState))
                SetState(pane.DockState, pane, contentIndex, null);
            else
            {
                bool before = dockStyle == DockStyle.Left || dockStyle == DockStyle.Top;
                SetState(pane.DockState, _panel.CreatePane(pane.DockState, null, pane, before), -1, null);
            }
        }

        public new void Hide()
        {
            if (_panel == null) base.Hide();
            else IsHidden = true;
        }

        public new void Activate()
        {
            if (_panel == null) { base.Activate(); return; }
            // Hidden content, or content not yet in a pane, is left as it is here; DockPanel
            // Suite's Activate instead shows such content, clearing IsHidden or calling Show on
            // the panel, before it activates it.
            if (_isHidden || Pane == null) return;
            _panel.ActivateContent(this, true);
        }

        public new void Close() => CloseContent();

        internal void CloseContent()
        {
            if (_panel == null) { if (TopLevel) base.Close(); else Dispose(); return; }
            if (HideOnClose) { Hide(); return; }
            var closing = new FormClosingEventArgs(CloseReason.UserClosing, false);
            OnFormClosing(closing);
            if (closing.Cancel) return;
            DockPanel = null;
            OnFormClosed(new FormClosedEventArgs(CloseReason.UserClosing));
            Dispose();
        }

        // ---- state machine ---------------------------------------------------------------

        internal DockState DefaultShowState()
        {
            if (DockStates.IsPlace(ShowHint) && IsAllowed(ShowHint)) return ShowHint;
            foreach (var s in new[] { DockState.Document, DockState.DockLeft, DockState.DockRight,
                                      DockState.DockTop, DockState.DockBottom, DockState.Float })
                if (IsAllowed(s)) return s;
            throw new InvalidOperationException("DockAreas allows no place for the content.");
        }

        internal bool IsAllowed(DockState s) => (DockAreas & DockStates.Area(s)) != 0;

        void CheckArea(DockState s)
        {
            if (!IsAllowed(s))
                throw new InvalidOperationException($"DockAreas ({DockAreas}) does not allow {s}.");
        }

        /// <summary>Moves the content to a place (into the given pane, or the place's pane) and shows it.</summary>
        internal void SetState(DockState state, DockPane pane, int index, Rectangle? floatBounds)
        {
            if (_panel == null) throw new InvalidOperationException("The content has no DockPanel.");
            CheckArea(state);
            var before = DockState;
            var target = pane;
            if (target == null)
            {
                if (Pane != null && Pane.DockState == state && floatBounds == null) target = Pane;
                else target = _panel.FindOrCreatePane(this, state, floatBounds);
            }
            if (target != Pane)
            {
                Pane?.RemoveContent(this);
                target.InsertContent(this, index);
            }
            else if (index >= 0) target.MoveContent(this, index);
            _visibleState = state;
            if (state != DockState.Float && !DockStates.IsAutoHide(state)) _lastDocked = state;
            _isHidden = false;
            target.ActiveContent = this;
            _panel.PerformLayout();
            if (before != DockState) OnDockStateChanged(EventArgs.Empty);
        }

        /// <summary>Used by LoadFromXml: puts the content into a pane with a saved state, without activating.</summary>
        internal void Restore(DockPane pane, DockState state, bool hidden)
        {
            var before = DockState;
            if (Pane != pane) { Pane?.RemoveContent(this); pane.InsertContent(this, -1); }
            _visibleState = state;
            if (state != DockState.Float && !DockStates.IsAutoHide(state)) _lastDocked = state;
            _isHidden = hidden;
            if (before != DockState) OnDockStateChanged(EventArgs.Empty);
        }

        internal void Detached()
        {
            _visibleState = DockState.Unknown;
            _isHidden = true;
        }

        // ---- activation by focus: any control of the content getting focus activates it ----

        protected override void OnControlAdded(ControlEventArgs e) { base.OnControlAdded(e); Track(e.Control, true); }
        protected override void OnControlRemoved(ControlEventArgs e) { base.OnControlRemoved(e); Track(e.Control, false); }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); FocusEntered(this, e); }

        void Track(Control c, bool on)
        {
            c.GotFocus -= FocusEntered; c.ControlAdded -= ChildAdded; c.ControlRemoved -= ChildRemoved;
            if (on) { c.GotFocus += FocusEntered; c.ControlAdded += ChildAdded; c.ControlRemoved += ChildRemoved; }
            foreach (Control child in c.Controls) Track(child, on);
        }

        void ChildAdded(object sender, ControlEventArgs e) => Track(e.Control, true);
        void ChildRemoved(object sender, ControlEventArgs e) => Track(e.Control, false);
        void FocusEntered(object sender, EventArgs e) => _panel?.ActivateContent(this, false);

        protected override void Dispose(bool disposing)
        {
            if (disposing && _panel != null)
            {
                var p = _panel;
                _panel = null;
                p.RemoveContent(this);
            }
            base.Dispose(disposing);
        }
    }
}
