// Stand-in for WeifenLuo.WinFormsUI.Docking, written for Telvanor from its callers:
// the top-level tool window that holds a floating pane (DockState.Float). Closing it closes
// (or hides, with HideOnClose) the contents it shows.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    internal sealed class FloatWindow : Form
    {
        readonly DockPanel _panel;
        bool _disposingByPanel;

        internal FloatWindow(DockPanel panel, Rectangle bounds)
        {
            _panel = panel;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Bounds = bounds;
            Pane = new DockPane(panel, DockState.Float, this) { Dock = DockStyle.Fill };
            Controls.Add(Pane);
        }

        internal DockPane Pane { get; }

        internal void UpdateText() => Text = (Pane.ActiveContent as Form)?.Text ?? "";

        /// <summary>Shown while its pane shows a content and the panel's own form is on screen.</summary>
        internal void RefreshVisible()
        {
            var owner = _panel.FindForm();
            bool want = !Pane.IsHidden && owner != null && owner.Visible && _panel.Visible;
            Pane.Visible = !Pane.IsHidden;
            if (want && !Visible)
            {
                if (Owner != owner) Owner = owner;
                Show();
            }
            else if (!want && Visible) Hide();
        }

        internal void CloseByPanel()
        {
            _disposingByPanel = true;
            Dispose();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!_disposingByPanel && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                foreach (var c in Pane.DisplayingContents.ToList()) c.DockHandler.Close();
            }
            base.OnFormClosing(e);
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (Pane.ActiveContent is DockContent c) _panel.ActivateContent(c, false);
        }
    }
}
