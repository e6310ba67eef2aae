using System;

namespace Core.tree
{
    [Flags]
    public enum TreeNodeState
    {
        New = 1,
        WasProgrammed = 2,
    }
}
