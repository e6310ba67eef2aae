// Stand-in for Aga.Controls (TreeViewAdv), written for Telvanor from its callers.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Aga.Controls.Tree.NodeControls
{
    /// <summary>
    /// Shows the bound property as text. With <see cref="BindableControl.EditEnabled"/> the text is edited
    /// in place (F2, or a second click on the selected node): Enter or leaving the box writes it back,
    /// Escape drops it.
    /// </summary>
    public class NodeTextBox : BindableControl
    {
        private const int Padding = 2;

        /// <summary>As in Aga's text box, in-place editing is on unless the form turns it off.</summary>
        public NodeTextBox()
        {
            EditEnabled = true;
        }

        /// <summary>Draw and measure with GDI+ (Graphics.DrawString) instead of TextRenderer.</summary>
        public bool UseCompatibleTextRendering { get; set; }

        /// <summary>Raised before the text of a node is measured or drawn; handlers may change font and colour.</summary>
        public event EventHandler<DrawEventArgs> DrawText;

        /// <summary>Raised before the editor opens; cancel to keep it closed.</summary>
        public event CancelEventHandler EditorShowing;

        /// <summary>Raised after the editor has closed, whether the text was kept or dropped.</summary>
        public event EventHandler EditorHided;

        internal string GetText(TreeNodeAdv node)
        {
            object value = GetValue(node);
            return value != null ? value.ToString() : string.Empty;
        }

        internal override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            DrawEventArgs args = PrepareText(node, context);
            Size size;
            if (args.Text.Length == 0)
                size = Size.Empty;
            else if (UseCompatibleTextRendering)
                size = Size.Ceiling(context.Graphics.MeasureString(args.Text, args.Font, PointF.Empty, StringFormat.GenericTypographic));
            else
                size = TextRenderer.MeasureText(context.Graphics, args.Text, args.Font, Size.Empty, TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
            return new Size(size.Width + 2 * Padding, size.Height);
        }

        internal override void Draw(TreeNodeAdv node, DrawContext context)
        {
            DrawEventArgs args = PrepareText(node, context);
            if (args.Text.Length == 0)
                return;
            Color color = args.TextColor.IsEmpty ? DefaultTextColor(context) : args.TextColor;
            // Drawn opaque, as GDI text would be: a colour's alpha is not a reason to hide the text.
            color = Color.FromArgb(255, color);
            Rectangle bounds = context.Bounds;
            bounds.Inflate(-Padding, 0);
            if (UseCompatibleTextRendering)
            {
                using (var format = new StringFormat(StringFormat.GenericTypographic))
                using (var brush = new SolidBrush(color))
                {
                    format.LineAlignment = StringAlignment.Center;
                    format.Trimming = StringTrimming.EllipsisCharacter;
                    format.FormatFlags |= StringFormatFlags.NoWrap;
                    context.Graphics.DrawString(args.Text, args.Font, brush, bounds, format);
                }
            }
            else
            {
                TextRenderer.DrawText(context.Graphics, args.Text, args.Font, bounds, color,
                    TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter |
                    TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            }
        }

        private DrawEventArgs PrepareText(TreeNodeAdv node, DrawContext context)
        {
            var args = new DrawEventArgs(node, GetText(node), context.Font, DefaultTextColor(context));
            DrawText?.Invoke(this, args);
            if (args.Font == null)
                args.Font = context.Font;
            return args;
        }

        private Color DefaultTextColor(DrawContext context)
        {
            return context.DrawSelection ? SystemColors.HighlightText : Tree.ForeColor;
        }

        internal bool OnEditorShowing()
        {
            var args = new CancelEventArgs();
            EditorShowing?.Invoke(this, args);
            return !args.Cancel;
        }

        internal void OnEditorHided()
        {
            EditorHided?.Invoke(this, EventArgs.Empty);
        }
    }
}
