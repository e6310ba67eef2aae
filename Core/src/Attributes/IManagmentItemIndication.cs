/*
 * Contract that maps a string value to a color and to a background color.
 */
using System.Drawing;

namespace Core.Attributes
{
    public interface IManagmentItemIndication
    {
        Color GetColorByValue(string value);
        Color GetBackColorByValue(string value);
    }
}
