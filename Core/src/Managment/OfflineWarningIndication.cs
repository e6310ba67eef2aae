/*
 * Colours values for offline-warning items. The exact string "Да" gets blue text (0, 153, 255),
 * the colour GetBrushByConditions uses for OfflineWarning, and every other value gets black. The
 * background is always white.
 */
using System.Drawing;
using Core.Attributes;

namespace Core.Managment
{
    public class OfflineWarningIndication : IManagmentItemIndication
    {
        public Color GetColorByValue(string value)
        {
            switch (value)
            {
                case "Да":
                    return Color.FromArgb(0, 153, 255);
                default:
                    return Color.Black;
            }
        }

        public Color GetBackColorByValue(string value)
        {
            return Color.White;
        }
    }
}
