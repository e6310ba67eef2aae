using System;

namespace Ports
{
    /// <summary>
    /// CRC-16/CCITT of the S1 frames: polynomial 0x1021, initial value 0xFFFF, bits not reflected,
    /// no final XOR ("CRC-16/CCITT-FALSE"; check value of "123456789" is 0x29B1).
    /// The CRC covers the first n bytes of the frame (from the 0x2A start byte) and follows them
    /// directly, high byte first, at [n] and [n + 1].
    /// </summary>
    public class CCITT_16
    {
        private const ushort Polynomial = 0x1021;
        private const ushort InitialValue = 0xFFFF;

        /// <summary>
        /// Computes the CRC of the first n bytes of the buffer
        /// </summary>
        public ushort Calculate(byte[] buf, int n)
        {
            // Bytes past n are ignored, and n = 0 returns 0xFFFF.
            ushort crc = InitialValue;
            for (int i = 0; i < n; i++)
            {
                crc ^= (ushort)(buf[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    if ((crc & 0x8000) != 0)
                        crc = (ushort)((crc << 1) ^ Polynomial);
                    else
                        crc = (ushort)(crc << 1);
                }
            }
            return crc;
        }

        /// <summary>
        /// Writes the CRC of the first n bytes at [n] (high byte) and [n + 1] (low byte),
        /// growing the buffer when it is shorter than n + 2
        /// </summary>
        public void addCRC(ref byte[] buf, int n)
        {
            // buf is passed by ref because Array.Resize replaces the array, so callers must use
            // the new reference. Example: CRC 0x29B1 is stored as 0x29 at [n] and 0xB1 at [n + 1].
            if (buf.Length < n + 2)
                Array.Resize<byte>(ref buf, n + 2);

            ushort crc = Calculate(buf, n);
            buf[n] = (byte)(crc >> 8);
            buf[n + 1] = (byte)(crc & 0xFF);
        }

        /// <summary>
        /// Returns true when the two bytes after the first n bytes hold the CRC of those n bytes
        /// </summary>
        public bool checkCRC(ref byte[] buf, int n)
        {
            // A null buffer, negative n or short buffer yields false instead of an exception.
            if (buf == null || n < 0 || buf.Length < n + 2)
                return false;

            ushort crc = Calculate(buf, n);
            return buf[n] == (byte)(crc >> 8) && buf[n + 1] == (byte)(crc & 0xFF);
        }
    }
}
