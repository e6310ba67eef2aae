// Stand-in for ToolBoxControls (GruopOffset), written for Telvanor from its callers
// (Management's ManagmentToolBox): where a group of tiles starts on the panel.
namespace ToolBoxControls
{
    public class GruopOffset
    {
        public GruopOffset(int index, int offset)
        {
            Index = index;
            Offset = offset;
        }

        /// <summary>The group's place in the order of groups, from 1.</summary>
        public int Index { get; private set; }

        /// <summary>The top of the group's tiles, unscrolled pixels (its caption is drawn above it).</summary>
        public int Offset { get; set; }
    }
}
