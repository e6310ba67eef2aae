// Stand-in for Crad.Windows.Forms.Actions (ActionList), written for Telvanor from its callers:
// holds actions, binds them to ToolStripItems (SetAction/GetAction) so that each bound item follows
// its action's state and runs the action when clicked, raises each action's Update on Application.Idle,
// and runs an action whose ShortcutKeys are pressed while the focus is inside ContainerControl.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Crad.Windows.Forms.Actions
{
    [ProvideProperty("Action", typeof(ToolStripItem))]
    public class ActionList : Component, ISupportInitialize, IExtenderProvider
    {
        private readonly ActionCollection actions;
        private readonly Dictionary<ToolStripItem, Action> bindings = new Dictionary<ToolStripItem, Action>();
        private ContainerControl containerControl;
        private bool initializing;
        private bool idleHooked;
        private ShortcutFilter shortcutFilter;

        public ActionList()
        {
            actions = new ActionCollection(this);
        }

        public ActionList(IContainer container) : this()
        {
            container?.Add(this);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ActionCollection Actions { get { return actions; } }

        /// <summary>The control that owns the actions: updates run while it lives, shortcuts while it holds the focus.</summary>
        [DefaultValue(null)]
        public ContainerControl ContainerControl
        {
            get { return containerControl; }
            set
            {
                if (containerControl == value) return;
                if (containerControl != null) containerControl.Disposed -= OnContainerDisposed;
                containerControl = value;
                if (containerControl != null) containerControl.Disposed += OnContainerDisposed;
                Hook();
            }
        }

        public bool CanExtend(object extendee)
        {
            return extendee is ToolStripItem;
        }

        [DefaultValue(null)]
        public Action GetAction(ToolStripItem item)
        {
            Action action;
            return item != null && bindings.TryGetValue(item, out action) ? action : null;
        }

        /// <summary>Binds <paramref name="item"/> to <paramref name="action"/> (null unbinds).</summary>
        public void SetAction(ToolStripItem item, Action action)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (bindings.ContainsKey(item))
            {
                bindings.Remove(item);
                item.Click -= OnItemClick;
                item.Disposed -= OnItemDisposed;
            }
            if (action == null) return;
            bindings[item] = action;
            item.Click += OnItemClick;
            item.Disposed += OnItemDisposed;
            Listen(action);
            if (!initializing) Apply(action, item);
            Hook();
        }

        void ISupportInitialize.BeginInit()
        {
            initializing = true;
        }

        void ISupportInitialize.EndInit()
        {
            initializing = false;
            foreach (KeyValuePair<ToolStripItem, Action> pair in bindings)
                Apply(pair.Value, pair.Key);
            Hook();
        }

        internal void Attach(Action action)
        {
            if (action == null) return;
            action.ActionList = this;
            Listen(action);
            Hook();
        }

        internal void Detach(Action action)
        {
            if (action == null) return;
            if (action.ActionList == this) action.ActionList = null;
            bool bound = false;
            foreach (Action a in bindings.Values) bound |= a == action;
            if (!bound) action.Changed -= OnActionChanged;
        }

        private void Listen(Action action)
        {
            action.Changed -= OnActionChanged;
            action.Changed += OnActionChanged;
        }

        private void OnActionChanged(object sender, EventArgs e)
        {
            if (initializing) return;
            var action = (Action)sender;
            foreach (KeyValuePair<ToolStripItem, Action> pair in bindings)
                if (pair.Value == action)
                    Apply(action, pair.Key);
        }

        private static void Apply(Action action, ToolStripItem item)
        {
            item.Text = action.Text;
            item.ToolTipText = action.ToolTipText;
            item.Image = action.Image;
            item.Enabled = action.Enabled;
            item.Visible = action.Visible;
            var button = item as ToolStripButton;
            if (button != null) button.Checked = action.Checked;
            var menuItem = item as ToolStripMenuItem;
            if (menuItem != null)
            {
                menuItem.Checked = action.Checked;
                try { menuItem.ShortcutKeys = action.ShortcutKeys; }
                catch (InvalidEnumArgumentException) { }
            }
        }

        private void OnItemClick(object sender, EventArgs e)
        {
            Action action = GetAction(sender as ToolStripItem);
            action?.DoExecute();
        }

        private void OnItemDisposed(object sender, EventArgs e)
        {
            var item = sender as ToolStripItem;
            if (item != null && bindings.ContainsKey(item)) SetAction(item, null);
        }

        private void Hook()
        {
            if (idleHooked || DesignMode || initializing) return;
            if (actions.Count == 0 && bindings.Count == 0) return;
            Application.Idle += OnIdle;
            shortcutFilter = new ShortcutFilter(this);
            Application.AddMessageFilter(shortcutFilter);
            idleHooked = true;
        }

        private void Unhook()
        {
            if (!idleHooked) return;
            Application.Idle -= OnIdle;
            Application.RemoveMessageFilter(shortcutFilter);
            shortcutFilter = null;
            idleHooked = false;
        }

        private void OnIdle(object sender, EventArgs e)
        {
            if (containerControl != null && (containerControl.IsDisposed || !containerControl.Visible)) return;
            var all = new List<Action>(actions);
            foreach (Action action in bindings.Values)
                if (!all.Contains(action)) all.Add(action);
            foreach (Action action in all)
                if (action.HasUpdateHandlers) action.DoUpdate();
        }

        /// <summary>Runs the enabled, visible action whose ShortcutKeys equal <paramref name="keys"/>.</summary>
        internal bool ProcessShortcut(Keys keys)
        {
            if (containerControl == null || containerControl.IsDisposed || !containerControl.ContainsFocus) return false;
            foreach (Action action in actions)
            {
                if (action.ShortcutKeys == Keys.None || action.ShortcutKeys != keys) continue;
                if (!action.Enabled || !action.Visible) continue;
                action.DoExecute();
                return true;
            }
            return false;
        }

        private void OnContainerDisposed(object sender, EventArgs e)
        {
            Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Unhook();
                foreach (ToolStripItem item in new List<ToolStripItem>(bindings.Keys))
                    SetAction(item, null);
                if (containerControl != null) containerControl.Disposed -= OnContainerDisposed;
                containerControl = null;
            }
            base.Dispose(disposing);
        }

        private sealed class ShortcutFilter : IMessageFilter
        {
            private const int WM_KEYDOWN = 0x100;
            private const int WM_SYSKEYDOWN = 0x104;
            private readonly WeakReference owner;

            public ShortcutFilter(ActionList owner)
            {
                this.owner = new WeakReference(owner);
            }

            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN) return false;
                var list = owner.Target as ActionList;
                if (list == null) return false;
                Keys key = (Keys)(int)(m.WParam.ToInt64() & 0xFFFF);
                if (key == Keys.ControlKey || key == Keys.ShiftKey || key == Keys.Menu) return false;
                return list.ProcessShortcut(key | Control.ModifierKeys);
            }
        }
    }
}
