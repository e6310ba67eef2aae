// Stand-in for Aga.Controls (TreeViewAdv), written for Telvanor from its callers.
using System;
using System.Windows.Forms;

namespace Aga.Controls.Tree
{
    /// <summary>A column of a <see cref="TreeViewAdv"/> with <see cref="TreeViewAdv.UseColumns"/> on.</summary>
    public class TreeColumn
    {
        private string header;
        private int width;
        private int minColumnWidth;

        public TreeColumn()
            : this(string.Empty, 50)
        {
        }

        public TreeColumn(string header, int width)
        {
            this.header = header;
            this.width = width;
        }

        internal TreeViewAdv Owner { get; set; }

        public string Header
        {
            get { return header; }
            set
            {
                header = value;
                Owner?.Invalidate();
            }
        }

        public int Width
        {
            get { return width; }
            set
            {
                width = Math.Max(value, minColumnWidth);
                Owner?.OnColumnWidthChanged();
            }
        }

        public int MinColumnWidth
        {
            get { return minColumnWidth; }
            set
            {
                minColumnWidth = Math.Max(0, value);
                if (width < minColumnWidth)
                    Width = minColumnWidth;
            }
        }

        /// <summary>Shown as an arrow in the header; the sorting itself is up to the model.</summary>
        public SortOrder SortOrder { get; set; }

        public string TooltipText { get; set; }
    }
}
