// Stand-in for ToolBoxControls (DataToolTip), written for Telvanor from its callers
// (Management's ManagmentDataItem): the caption and lines of a tile's tool tip.
using System.Collections.Generic;

namespace ToolBoxControls
{
    public class DataToolTip
    {
        private readonly List<DataToolTipItem> list = new List<DataToolTipItem>();

        public string Caption { get; set; }

        public List<DataToolTipItem> List { get { return list; } }

        public override string ToString()
        {
            var lines = new List<string>();
            if (!string.IsNullOrEmpty(Caption)) lines.Add(Caption);
            foreach (DataToolTipItem item in list)
                if (!string.IsNullOrEmpty(item.Text)) lines.Add(item.Text);
            return string.Join("\n", lines.ToArray());
        }
    }
}
