// Stand-in for ToolBoxControls (ZoomDataEventArgs), written for Telvanor from its callers
// (Management's ManagmentToolBox): the cell width before and after a zoom, and the tiles moved by it.
using System;
using System.Collections.Generic;

namespace ToolBoxControls
{
    public class ZoomDataEventArgs : EventArgs
    {
        public ZoomDataEventArgs(int lastZoom, int newZoom, ICollection<MovingDataPanelObject> items)
        {
            LastZoom = lastZoom;
            NewZoom = newZoom;
            Items = items;
        }

        public int LastZoom { get; private set; }

        public int NewZoom { get; private set; }

        public ICollection<MovingDataPanelObject> Items { get; private set; }
    }
}
