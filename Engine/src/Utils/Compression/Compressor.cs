using System.IO;
using System.IO.Compression;

namespace Engine.Utils.Compression
{
    /// <summary>
    /// Сжатие данных файлов (GZip)
    /// </summary>
    public static class Compressor
    {
        /// <summary>
        /// Распаковывает сжатые GZip данные
        /// </summary>
        /// <param name="data">Сжатые данные</param>
        /// <returns>Распакованные данные</returns>
        /// <exception cref="InvalidDataException">данные не сжаты GZip или повреждены</exception>
        public static byte[] DecompressData(byte[] data)
        {
            // The whole unpacked result is held in memory before it is returned.
            using (var input = new MemoryStream(data))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                gzip.CopyTo(output);
                // ToArray copies only the bytes written, not the stream's spare buffer capacity.
                return output.ToArray();
            }
        }
    }
}
