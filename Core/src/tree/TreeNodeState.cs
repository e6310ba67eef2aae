/*
 * Combinable node state bits; None is 0 and each flag is a distinct power of two up to 64.
 */
using System;

namespace Core.tree
{
    [Flags]
    public enum TreeNodeState
    {
        None = 0,
        New = 1,
        WasProgrammed = 2,
        ChosenToAction = 4,
        Dummy = 8,
        NeedReadCrc = 16,
        NeedToSynch = 32,
        PositionChanged = 64,
    }
}
