/*
 * Icon set choice: Default, which is the zero value, or GOST.
 */
namespace Core.Visualizer
{
    public enum IconsType { Default, GOST }
}
