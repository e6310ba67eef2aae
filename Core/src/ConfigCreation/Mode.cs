/*
 * Flat list of eight modes, with Loading first as the zero default.
 */
namespace Core.ConfigCreation
{
    public enum Mode { Loading, NormalWork, LON, SYSTEM, Config, Local, SERVER, DRAW }
}
