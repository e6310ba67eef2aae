using System.Drawing;

namespace Core
{
    /// <summary>
    /// Иконки типов устройств (пустые заглушки 16x16: исходных изображений нет).
    /// </summary>
    public static class ImageRes
    {
        /// <summary>
        /// Each read returns a new blank 16x16 bitmap rather than a shared one, and the caller owns
        /// it.
        /// </summary>
        public static Image NetController
        {
            get { return new Bitmap(16, 16); }
        }

        public static Image Segment
        {
            get { return new Bitmap(16, 16); }
        }

        public static Image System
        {
            get { return new Bitmap(16, 16); }
        }
    }
}
