// Stand-in for ToolBoxControls (DataToolTipItem), written for Telvanor from its callers
// (Management's ManagmentDataItem): one line of a tile's tool tip, an icon and a text.
using System.Drawing;

namespace ToolBoxControls
{
    public class DataToolTipItem
    {
        public DataToolTipItem(Image image, string text)
        {
            Image = image;
            Text = text;
        }

        public Image Image { get; private set; }

        public string Text { get; private set; }
    }
}
