// Stand-in for Aga.Controls (TreeViewAdv), written for Telvanor from its callers.
using System;
using System.Drawing;

namespace Aga.Controls.Tree.NodeControls
{
    /// <summary>Lets a handler change how a <see cref="NodeTextBox"/> draws the text of one node.</summary>
    public class DrawEventArgs : EventArgs
    {
        internal DrawEventArgs(TreeNodeAdv node, string text, Font font, Color textColor)
        {
            Node = node;
            Text = text;
            Font = font;
            TextColor = textColor;
        }

        public TreeNodeAdv Node { get; private set; }

        internal string Text { get; private set; }

        public Font Font { get; set; }

        /// <summary>The text colour; <see cref="Color.Empty"/> means the tree's usual colour.</summary>
        public Color TextColor { get; set; }
    }

    public class NodeControlValueEventArgs : EventArgs
    {
        public NodeControlValueEventArgs(TreeNodeAdv node)
        {
            Node = node;
        }

        public TreeNodeAdv Node { get; private set; }

        public object Value { get; set; }
    }
}
