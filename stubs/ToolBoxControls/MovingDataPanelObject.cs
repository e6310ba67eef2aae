// Stand-in for ToolBoxControls (MovingDataPanelObject), written for Telvanor from its callers
// (Management's ManagmentToolBox): a tile as handed to MoveObject and ZoomChanged handlers,
// its object, its place on the panel (unscrolled pixels) and the group it belongs to.
using System;
using System.Drawing;

namespace ToolBoxControls
{
    public class MovingDataPanelObject
    {
        private readonly Guid groupGuid;

        public MovingDataPanelObject(IDataPanelObject dataObject, Point location, Guid groupGuid)
        {
            DataObject = dataObject;
            Location = location;
            this.groupGuid = groupGuid;
        }

        public IDataPanelObject DataObject { get; private set; }

        public Point Location { get; set; }

        public Guid GetGroupGuid()
        {
            return groupGuid;
        }
    }
}
