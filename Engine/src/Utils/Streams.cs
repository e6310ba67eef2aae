using System.IO;

namespace Engine.Utils
{
    public class Streams
    {
        /// <summary>
        /// Копирует содержимое входного потока в выходной поток с начала.
        /// </summary>
        /// <param name="input">Входной поток</param>
        /// <param name="output">Выходной поток</param>
        public static void CopyStream(Stream input, Stream output)
        {
            // Both streams must be seekable. Output is not truncated, so bytes past the copied
            // length keep their old values.
            input.Position = 0;
            output.Position = 0;

            int count = 256;
            byte[] byteStr = new byte[count];

            // последовательно считываем из первого потока count-байт
            // и записываем их во второй поток
            for (int offset = input.Read(byteStr, 0, count); offset > 0; offset = input.Read(byteStr, 0, count))
            {
                // offset is the byte count just read, at most 256.
                output.Write(byteStr, 0, offset);
            }
        }
    }
}
