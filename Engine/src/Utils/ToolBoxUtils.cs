/*
 * Rescales a point after a cell is resized: X in proportion to width, and Y against an old height
 * derived from the old width.
 */
using System.Drawing;

namespace Engine.Utils
{
    public static class ToolBoxUtils
    {
        // Обновить координаты элемента
        public static Point RefreshLocation(Point location, int lastWidth, int newWidth, int cellHeight, double lastHeightAsPercentOfWidth)
        {
            // Example: X 50 with width 100 to 200 gives 100. Y 30 with ratio 0.6 and cell height
            // 120: old height 60, so Y becomes 60.
            double tmp = (double)location.X / lastWidth;
            int newX = (int)(tmp * newWidth);

            int lastHeight = (int)(lastWidth * lastHeightAsPercentOfWidth);
            tmp = (double)location.Y / lastHeight;
            int newY = (int)(tmp * cellHeight);

            return new Point(newX, newY);
        }
    }
}
