/*
 * Writes data after a 32-byte header of two random Guids and masks it with XOR in 1024-byte
 * chunks, and reads such streams back. Each compile call replaces the shared container Guid
 * through Init, writes it and a new version Guid as the header, and derives the mask from both.
 * ReadCompiledData takes both Guids from the header to derive the same mask.
 */
using System;
using System.IO;

namespace Core
{
    public static class InfoCompiler
    {
        /// <summary>
        /// Static state set by Init on each compile; reading relies on the header copy, not on this
        /// field.
        /// </summary>
        private static Guid __container;

        public static MemoryStream ReadCompiledData(Stream stream)
        {
            MemoryStream result = new MemoryStream();

            byte[] key;
            byte[] version;
            stream.Position = 0;
            key = new byte[16];
            version = new byte[16];
            stream.Read(key, 0, 16);
            stream.Read(version, 0, 16);

            byte[] tmpBuff = new byte[1024];
            // Each read is treated as a full 1024-byte block and written at full length, so a
            // short final read still adds 1024 bytes.
            while (stream.Read(tmpBuff, 0, 1024) > 0)
            {
                byte[] buff = Decompile(tmpBuff, key, version);
                result.Write(buff, 0, buff.Length);
            }

            result.Position = 0;

            return result;
        }

        public static void Compile(string fileName, string data)
        {
            Init();

            // Pads with spaces to at least 1024 characters, so even an empty string yields one
            // full block after the header.
            data = data.PadRight(1024);

            int pos = 0;
            byte[] buff;
            Guid version = Guid.NewGuid();

            FileStream stream = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Write);
            stream.Position = 0;
            stream.Write(__container.ToByteArray(), 0, 16);
            stream.Write(version.ToByteArray(), 0, 16);

            while (true)
            {
                buff = new byte[1024];

                if (pos < data.ToCharArray().Length)
                {
                    // Encodes up to 1024 characters as ASCII. For 1500 characters, the first pass
                    // takes 1024 and the second 476, leaving the rest of that buffer zero, and
                    // every block is written as 1024 bytes.
                    int count = System.Text.Encoding.ASCII.GetBytes(data, pos, Math.Min(1024, data.Length - pos), buff, 0);
                    pos += count;
                    byte[] prepareData = Compile(buff, version);
                    stream.Write(prepareData, 0, 1024);
                }
                else
                    break;
            }

            stream.Close();
        }

        public static MemoryStream Compile(Stream stream)
        {
            Init();

            int count = 0;
            stream.Position = 0;
            Guid version = Guid.NewGuid();

            MemoryStream result = new MemoryStream();
            result.Position = 0;
            result.Write(__container.ToByteArray(), 0, 16);
            result.Write(version.ToByteArray(), 0, 16);

            do
            {
                byte[] buff = new byte[1024];
                count = stream.Read(buff, 0, 1024);

                byte[] prepareData = Compile(buff, version);
                // Only count bytes of each block are written, and the loop stops after the first
                // read shorter than 1024; the returned stream stays positioned at its end.
                result.Write(prepareData, 0, count);
            }
            while (count >= 1024);

            return result;
        }

        private static byte[] Compile(byte[] data, Guid version)
        {
            byte[] key = new byte[16];
            byte[] result = new byte[data.Length];

            for (int i = 0; i < 16; i++)
            {
                // Each key byte is the sum of the matching version and container bytes, wrapping
                // past 255, so 200 + 100 gives 44.
                key[i] = (byte)(version.ToByteArray()[i] + __container.ToByteArray()[i]);
            }

            for (int i = 0; i < data.Length / 16; i += 16)
            {
                for (int j = 0; j < 16; j++)
                {
                    result[i + j] = data[i + j] ^= key[j];
                }
            }

            return result;
        }

        private static byte[] Decompile(byte[] data, byte[] key, byte[] version)
        {
            byte[] subKey = new byte[16];
            byte[] result = new byte[data.Length];

            for (int i = 0; i < 16; i++)
            {
                subKey[i] = (byte)(version[i] + key[i]);
            }

            for (int i = 0; i < data.Length / 16; i += 16)
            {
                for (int j = 0; j < 16; j++)
                {
                    result[i + j] = data[i + j] ^= subKey[j];
                }
            }

            return result;
        }

        private static void Init()
        {
            __container = Guid.NewGuid();
        }
    }
}
