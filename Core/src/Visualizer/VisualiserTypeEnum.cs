/*
 * Visualiser kinds numbered from 1, so a default 0 matches no member.
 */
namespace Core.Visualizer
{
    public enum VisualiserTypeEnum { Form = 1, SmallForm, Custom, List }
}
