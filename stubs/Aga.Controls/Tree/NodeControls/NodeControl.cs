// Stand-in for Aga.Controls (TreeViewAdv), written for Telvanor from its callers.
using System.Drawing;

namespace Aga.Controls.Tree.NodeControls
{
    /// <summary>
    /// One part of a row (an icon, a text, a check box). The tree lays the controls of a row out from
    /// left to right, each in its <see cref="ParentColumn"/> when the tree uses columns.
    /// </summary>
    public abstract class NodeControl
    {
        private int leftMargin;
        private TreeColumn parentColumn;

        internal TreeViewAdv Tree { get; set; }

        public int LeftMargin
        {
            get { return leftMargin; }
            set
            {
                leftMargin = value;
                Tree?.Invalidate();
            }
        }

        /// <summary>The column the control is drawn in; with columns on, a control without one is not drawn.</summary>
        public TreeColumn ParentColumn
        {
            get { return parentColumn; }
            set
            {
                parentColumn = value;
                Tree?.Invalidate();
            }
        }

        internal abstract Size MeasureSize(TreeNodeAdv node, DrawContext context);

        internal abstract void Draw(TreeNodeAdv node, DrawContext context);

        internal bool IsVisible(TreeNodeAdv node)
        {
            var args = new NodeControlValueEventArgs(node) { Value = true };
            OnIsVisibleValueNeeded(args);
            return !(args.Value is bool) || (bool)args.Value;
        }

        /// <summary>Asks whether the control shows on the row of <c>args.Node</c>; set <c>args.Value</c> to false to hide it.</summary>
        protected virtual void OnIsVisibleValueNeeded(NodeControlValueEventArgs args)
        {
        }

        /// <summary>Called when a mouse button goes down over this control; set <c>args.Handled</c> to keep the tree from selecting.</summary>
        public virtual void MouseDown(TreeNodeAdvMouseEventArgs args)
        {
        }
    }

    /// <summary>What a node control needs to measure or draw itself on one row.</summary>
    internal sealed class DrawContext
    {
        public Graphics Graphics;
        public Font Font;
        public Rectangle Bounds;
        /// <summary>The row is selected and drawn with the highlight colour.</summary>
        public bool DrawSelection;
    }
}
