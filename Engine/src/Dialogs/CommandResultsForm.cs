/*
 * Declares two delegate types: one taking a command check result, one returning a string for an
 * address.
 */
using Core;

namespace Engine.Dialogs
{
    public delegate void AddInfoToGrid(CommandCheckResult cresult);
    public delegate string SynchroGetDeviceName(IAddres addres);
}
