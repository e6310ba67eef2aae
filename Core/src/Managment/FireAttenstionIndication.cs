/*
 * Colours a displayed value for fire-attention items. The exact string "Да" gets white text on an
 * amber background (255, 204, 0); any other value, null included, gets black text on white.
 */
using System.Drawing;
using Core.Attributes;

namespace Core.Managment
{
    public class FireAttenstionIndication : IManagmentItemIndication
    {
        public Color GetColorByValue(string value)
        {
            switch (value)
            {
                case "Да":
                    return Color.White;
                default:
                    return Color.Black;
            }
        }

        public Color GetBackColorByValue(string value)
        {
            switch (value)
            {
                case "Да":
                    return Color.FromArgb(255, 204, 0);
                default:
                    return Color.White;
            }
        }
    }
}
