namespace Core.Programmers
{
    /// <summary>
    /// CRC-32 (IEEE 802.3, полином 0xEDB88320, отражённый, начальное и конечное значение 0xFFFFFFFF)
    /// </summary>
    public class Crc32 : IBaseCrc
    {
        /// <summary>
        /// One lookup table is shared by all instances; each instance keeps only its running value.
        /// </summary>
        private static readonly uint[] table = CreateTable();
        private uint crc = 0xFFFFFFFF;

        public uint Value
        {
            get
            {
                return crc ^ 0xFFFFFFFF;
            }
        }

        /// <summary>
        /// Resets first, so every call gives the checksum of this array alone; an empty array
        /// yields 0.
        /// </summary>
        public uint ProcessAndGetCRC(byte[] array)
        {
            Reset();
            foreach (byte b in array)
            {
                ProcessByte(b);
            }
            return Value;
        }

        public void Reset()
        {
            crc = 0xFFFFFFFF;
        }

        private void ProcessByte(byte b)
        {
            // Table step of the reflected algorithm: the low byte of crc XOR input selects the
            // entry and the rest shifts right by 8.
            crc = (crc >> 8) ^ table[(crc ^ b) & 0xFF];
        }

        private static uint[] CreateTable()
        {
            uint[] result = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                result[i] = c;
            }
            return result;
        }
    }
}
