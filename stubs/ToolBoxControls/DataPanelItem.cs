// Stand-in for ToolBoxControls (DataPanelItem), written for Telvanor from its callers
// (Management's ManagmentToolBox): a tile placed on a DataToolBoxPanel.
using System;
using System.Drawing;

namespace ToolBoxControls
{
    public class DataPanelItem : MovingDataPanelObject
    {
        /// <param name="dataObject">What the tile shows.</param>
        /// <param name="location">Its place on the panel, unscrolled pixels.</param>
        /// <param name="isTimetable">The tile is shown in the timetable view (a wide tile with number and text).</param>
        /// <param name="groupGuid">The group (segment) the tile belongs to, a key of DataToolBoxPanel.Groups.</param>
        public DataPanelItem(IDataPanelObject dataObject, Point location, bool isTimetable, Guid groupGuid)
            : base(dataObject, location, groupGuid)
        {
            IsTimetable = isTimetable;
        }

        public bool IsTimetable { get; private set; }
    }
}
