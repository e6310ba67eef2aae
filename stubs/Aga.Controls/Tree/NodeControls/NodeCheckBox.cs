// Stand-in for Aga.Controls (TreeViewAdv), written for Telvanor from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Aga.Controls.Tree.NodeControls
{
    /// <summary>
    /// A check box showing the bound property (a CheckState or a bool). With
    /// <see cref="BindableControl.EditEnabled"/> a click (or Space) flips it, writes the property back
    /// when it can be written, and raises <see cref="CheckStateChanged"/>.
    /// </summary>
    public class NodeCheckBox : BindableControl
    {
        private const int BoxSize = 13;

        public event EventHandler<TreePathEventArgs> CheckStateChanged;

        internal CheckState GetCheckState(TreeNodeAdv node)
        {
            object value = GetValue(node);
            if (value is CheckState)
                return (CheckState)value;
            if (value is bool)
                return (bool)value ? CheckState.Checked : CheckState.Unchecked;
            return CheckState.Unchecked;
        }

        internal override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            return new Size(BoxSize, BoxSize);
        }

        internal override void Draw(TreeNodeAdv node, DrawContext context)
        {
            Rectangle bounds = context.Bounds;
            var box = new Rectangle(bounds.X, bounds.Y + (bounds.Height - BoxSize) / 2, BoxSize, BoxSize);
            CheckState state = GetCheckState(node);
            ButtonState look = EditEnabled ? ButtonState.Flat : ButtonState.Flat | ButtonState.Inactive;
            if (state == CheckState.Indeterminate)
                ControlPaint.DrawMixedCheckBox(context.Graphics, box, look | ButtonState.Checked);
            else
                ControlPaint.DrawCheckBox(context.Graphics, box, state == CheckState.Checked ? look | ButtonState.Checked : look);
        }

        public override void MouseDown(TreeNodeAdvMouseEventArgs args)
        {
            if (args.Button != MouseButtons.Left || !EditEnabled)
                return;
            Toggle(args.Node);
            args.Handled = true;
        }

        internal void Toggle(TreeNodeAdv node)
        {
            CheckState state = GetCheckState(node) == CheckState.Unchecked ? CheckState.Checked : CheckState.Unchecked;
            object value = GetValue(node);
            if (value is bool)
                SetValue(node, state == CheckState.Checked);
            else
                SetValue(node, state);
            CheckStateChanged?.Invoke(this, new TreePathEventArgs(Tree.GetPath(node)));
            Tree.Invalidate();
        }
    }
}
