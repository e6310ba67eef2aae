/*
 * Add is 1 and Delete is 2, so a default 0 names no command.
 */
using Core.Common;
using Core.Managment;

namespace Core.tree.Utils
{
    public enum DataManagerCommand { Add=1, Delete }
}
