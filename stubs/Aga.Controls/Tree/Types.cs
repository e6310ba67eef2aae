// Stand-in for Aga.Controls (TreeViewAdv), written for Telvanor from its callers.
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    public enum TreeSelectionMode
    {
        /// <summary>One node at a time.</summary>
        Single,
        /// <summary>Any nodes, with Ctrl (toggle) and Shift (range).</summary>
        Multi,
        /// <summary>Several nodes, all under the same parent.</summary>
        MultiSameParent
    }

    public enum ImageScaleMode
    {
        /// <summary>The image at its own size, cut to the row.</summary>
        Clip,
        /// <summary>The image scaled, keeping its proportions, to fit the row height.</summary>
        Fit
    }

    public enum NodePosition
    {
        Inside,
        Before,
        After
    }

    /// <summary>Where a dragged item would land: on a node, or just before or after it.</summary>
    public struct DropPosition
    {
        public TreeNodeAdv Node { get; set; }

        public NodePosition Position { get; set; }
    }

    public interface IToolTipProvider
    {
        string GetToolTip(TreeNodeAdv node, NodeControl nodeControl);
    }

    public class TreeNodeAdvMouseEventArgs : MouseEventArgs
    {
        public TreeNodeAdvMouseEventArgs(MouseEventArgs args, TreeNodeAdv node, NodeControl control)
            : base(args.Button, args.Clicks, args.X, args.Y, args.Delta)
        {
            Node = node;
            Control = control;
            ModifierKeys = System.Windows.Forms.Control.ModifierKeys;
        }

        public TreeNodeAdv Node { get; private set; }

        /// <summary>The node control under the mouse, or null.</summary>
        public NodeControl Control { get; private set; }

        public Keys ModifierKeys { get; private set; }

        /// <summary>Set by a handler to stop the tree's own handling (selection, expanding).</summary>
        public bool Handled { get; set; }
    }
}
