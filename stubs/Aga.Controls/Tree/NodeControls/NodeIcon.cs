// Stand-in for Aga.Controls (TreeViewAdv), written for Telvanor from its callers.
using System;
using System.Drawing;

namespace Aga.Controls.Tree.NodeControls
{
    /// <summary>Shows the image held by the bound property.</summary>
    public class NodeIcon : BindableControl
    {
        public NodeIcon()
        {
            ScaleMode = ImageScaleMode.Clip;
        }

        public ImageScaleMode ScaleMode { get; set; }

        protected virtual Image GetIcon(TreeNodeAdv node)
        {
            return GetValue(node) as Image;
        }

        internal override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            Image image = GetIcon(node);
            if (image == null)
                return Size.Empty;
            return ImageSize(image, context.Bounds.Height > 0 ? context.Bounds.Height : image.Height);
        }

        internal override void Draw(TreeNodeAdv node, DrawContext context)
        {
            Image image = GetIcon(node);
            if (image == null)
                return;
            Rectangle bounds = context.Bounds;
            Size size = ImageSize(image, bounds.Height);
            int y = bounds.Y + (bounds.Height - size.Height) / 2;
            if (ScaleMode == ImageScaleMode.Clip)
                context.Graphics.DrawImage(image, new Rectangle(bounds.X, y, size.Width, size.Height),
                    new Rectangle(0, Math.Max(0, (image.Height - size.Height) / 2), size.Width, size.Height), GraphicsUnit.Pixel);
            else
                context.Graphics.DrawImage(image, new Rectangle(bounds.X, y, size.Width, size.Height));
        }

        private Size ImageSize(Image image, int rowHeight)
        {
            if (ScaleMode == ImageScaleMode.Clip || image.Height <= rowHeight)
                return new Size(image.Width, Math.Min(image.Height, rowHeight));
            return new Size(Math.Max(1, image.Width * rowHeight / image.Height), rowHeight);
        }
    }

    /// <summary>
    /// An icon for the node's state: the bound property's image, or else the <see cref="Node.Image"/>
    /// of a <see cref="Node"/> model object.
    /// </summary>
    public class NodeStateIcon : NodeIcon
    {
        protected override Image GetIcon(TreeNodeAdv node)
        {
            Image image = base.GetIcon(node);
            if (image != null)
                return image;
            var modelNode = node.Tag as Node;
            return modelNode != null ? modelNode.Image : null;
        }
    }
}
