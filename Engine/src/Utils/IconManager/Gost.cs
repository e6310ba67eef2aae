using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;

namespace Engine.Utils.IconManager
{
    /// <summary>
    /// Загружает иконки в стиле ГОСТ из архива icons.gst (zip с картинками *.png, *.bmp, *.gif, *.jpg, *.ico).
    /// Ключ картинки - имя её файла без расширения.
    /// </summary>
    public static class Gost
    {
        public const string FileName = "icons.gst";

        /// <summary>
        /// Matching is done on the lower-cased extension, so ".PNG" and ".png" are both accepted.
        /// </summary>
        private static readonly string[] ImageExtensions = { ".png", ".bmp", ".gif", ".jpg", ".jpeg", ".ico" };

        /// <summary>
        /// Читает иконки из файла icons.gst в папке folder
        /// </summary>
        /// <exception cref="FileNotFoundException">в папке нет файла icons.gst</exception>
        public static IDictionary<string, Image> Load(string folder)
        {
            var icons = new Dictionary<string, Image>();
            // Disposing the archive also closes the file stream it was given.
            using (var archive = new ZipArchive(File.OpenRead(Path.Combine(folder, FileName)), ZipArchiveMode.Read))
            {
                foreach (var entry in archive.Entries)
                {
                    // Directory entries have an empty name and extension, so they are skipped.
                    var extension = Path.GetExtension(entry.Name).ToLowerInvariant();
                    if (Array.IndexOf(ImageExtensions, extension) < 0)
                        continue;

                    var key = Path.GetFileNameWithoutExtension(entry.Name);
                    // If several entries share a name without extension, the first one in archive
                    // order is kept.
                    if (icons.ContainsKey(key))
                        continue;

                    // The entry stream is not seekable, so it is copied into memory and rewound
                    // before the image is read.
                    using (var stream = entry.Open())
                    using (var buffer = new MemoryStream())
                    {
                        stream.CopyTo(buffer);
                        buffer.Position = 0;
                        icons.Add(key, IconsLoader.ReadImage(buffer, extension));
                    }
                }
            }
            return icons;
        }
    }
}
