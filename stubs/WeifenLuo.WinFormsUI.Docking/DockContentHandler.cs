// Stand-in for WeifenLuo.WinFormsUI.Docking, written for Telvanor from its callers:
// the handler every content hands out (IDockContent.DockHandler); FormManager closes contents
// through it. It forwards to the DockContent, which keeps the state.
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    public class DockContentHandler
    {
        readonly DockContent _content;

        internal DockContentHandler(DockContent content) { _content = content; }

        public Form Form => _content;
        public IDockContent Content => _content;
        public DockPanel DockPanel { get => _content.DockPanel; set => _content.DockPanel = value; }
        public DockPane Pane => _content.Pane;
        public DockState DockState { get => _content.DockState; set => _content.DockState = value; }
        public DockState VisibleState => _content.VisibleState;
        public bool IsHidden { get => _content.IsHidden; set => _content.IsHidden = value; }
        public bool IsActivated => _content.IsActivated;
        public bool HideOnClose { get => _content.HideOnClose; set => _content.HideOnClose = value; }
        public string TabText { get => _content.TabText; set => _content.TabText = value; }
        public string PersistString => _content.PersistString;

        public void Show(DockPanel dockPanel) => _content.Show(dockPanel);
        public void Show(DockPanel dockPanel, DockState dockState) => _content.Show(dockPanel, dockState);
        public void Hide() => _content.Hide();
        public void Activate() => _content.Activate();

        /// <summary>Hides the content when HideOnClose is set, otherwise closes and disposes it.</summary>
        public void Close() => _content.CloseContent();
    }
}
