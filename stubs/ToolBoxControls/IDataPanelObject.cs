// Stand-in for ToolBoxControls (IDataPanelObject), written for Telvanor from its callers
// (Management's ManagmentToolBox and ManagmentDataItem): what a tile of a DataToolBoxPanel shows.
using System;
using System.Drawing;

namespace ToolBoxControls
{
    public interface IDataPanelObject
    {
        /// <summary>The long text (description) of the tile.</summary>
        string GetText();

        /// <summary>The short text (number) of the tile.</summary>
        string GetShortText();

        /// <summary>The fill colour of the tile (its state).</summary>
        Color GetColor();

        /// <summary>The tool tip shown while the mouse rests on the tile.</summary>
        DataToolTip GetToolTip();

        /// <summary>The id of the object behind the tile.</summary>
        Guid GetGuid();
    }
}
