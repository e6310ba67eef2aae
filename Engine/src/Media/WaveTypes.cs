/*
 * Lists wave kinds, with Unknown at zero as the default value.
 */
namespace Engine.Media
{
    public enum WaveTypes
    {
        Unknown = 0,
        Wave = 1,
        Mes = 2
    }
}
