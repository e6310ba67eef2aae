// Stand-in for Crad.Windows.Forms.Actions (Action), written for Telvanor from its callers:
// a component-based command whose state (text, image, enabled, checked, visible, shortcut,
// tool tip) is mirrored onto the ToolStripItems an ActionList binds to it.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Crad.Windows.Forms.Actions
{
    [ToolboxItem(false)]
    public class Action : Component
    {
        private string text = string.Empty;
        private string toolTipText = string.Empty;
        private Image image;
        private bool enabled = true;
        private bool isChecked;
        private bool visible = true;
        private Keys shortcutKeys = Keys.None;

        /// <summary>Raised when the action runs (a bound item is clicked, its shortcut pressed or DoExecute called).</summary>
        public event EventHandler Execute;

        /// <summary>Raised on each idle pass of the owning ActionList, so handlers can set Enabled, Checked ...</summary>
        public event EventHandler Update;

        internal event EventHandler Changed;

        /// <summary>The ActionList holding this action.</summary>
        [Browsable(false)]
        public ActionList ActionList { get; internal set; }

        [DefaultValue("")]
        public string Text
        {
            get { return text; }
            set { if (text != value) { text = value ?? string.Empty; OnChanged(); } }
        }

        [DefaultValue("")]
        public string ToolTipText
        {
            get { return toolTipText; }
            set { if (toolTipText != value) { toolTipText = value ?? string.Empty; OnChanged(); } }
        }

        [DefaultValue(null)]
        public Image Image
        {
            get { return image; }
            set { if (image != value) { image = value; OnChanged(); } }
        }

        [DefaultValue(true)]
        public bool Enabled
        {
            get { return enabled; }
            set { if (enabled != value) { enabled = value; OnChanged(); } }
        }

        [DefaultValue(false)]
        public bool Checked
        {
            get { return isChecked; }
            set { if (isChecked != value) { isChecked = value; OnChanged(); } }
        }

        [DefaultValue(true)]
        public bool Visible
        {
            get { return visible; }
            set { if (visible != value) { visible = value; OnChanged(); } }
        }

        [DefaultValue(Keys.None)]
        public Keys ShortcutKeys
        {
            get { return shortcutKeys; }
            set { if (shortcutKeys != value) { shortcutKeys = value; OnChanged(); } }
        }

        /// <summary>Runs the action's Execute handlers when the action is enabled.</summary>
        public void DoExecute()
        {
            if (!enabled) return;
            Execute?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Raises Update so that its handlers refresh the action's state.</summary>
        public void DoUpdate()
        {
            Update?.Invoke(this, EventArgs.Empty);
        }

        internal bool HasUpdateHandlers { get { return Update != null; } }

        private void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && ActionList != null)
                ActionList.Actions.Remove(this);
            base.Dispose(disposing);
        }
    }
}
