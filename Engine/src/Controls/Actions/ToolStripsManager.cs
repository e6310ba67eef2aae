/*
 * Keeps tool strips by name and creates each one on its first request, so a name maps to a single
 * strip. Clear detaches and disposes all of them.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Engine.Controls.Actions
{
    public class ToolStripsManager
    {
        List<ToolStrip> _toolStrips;

        #region Methods (3) 

        // Public Methods (3) 

        public ToolStripsManager()
        {
            _toolStrips = new List<ToolStrip>();
        }

        public void Clear()
        {
            foreach (ToolStrip toolStrip in _toolStrips)
            {
                // Removed from its container before disposal, and the list is emptied afterwards
                // so disposed strips are never returned.
                toolStrip.Parent = null;
                toolStrip.Dispose();
            }
            _toolStrips.Clear();
        }
        public ToolStrip GetToolStrip(string name)
        {
            // Linear search with ordinal string equality, so the first strip with a matching name
            // wins.
            foreach (ToolStrip toolStrip in _toolStrips)
                if (toolStrip.Name == name)
                    return toolStrip as ToolStrip;
            ToolStrip ts = new ToolStrip();
            ts.Name = name;
            ts.AutoSize = true;
            // Starts at zero width with AutoSize on, so it grows to fit the items added later.
            ts.Width = 0;
            _toolStrips.Add(ts);
            return ts;
        }
        #endregion Methods

    }
}
