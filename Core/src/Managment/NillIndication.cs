/*
 * Ignores the value and always returns black text on white, the same colours the other indications
 * use for values they do not match.
 */
using System.Drawing;
using Core.Attributes;

namespace Core.Managment
{
    public class NillIndication : IManagmentItemIndication
    {
        public Color GetColorByValue(string value)
        {
            return Color.Black;
        }

        public Color GetBackColorByValue(string value)
        {
            return Color.White;
        }
    }
}
