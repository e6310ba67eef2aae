/*
 * Computes a CRC-style checksum one bit at a time: ProcessAndGetCRC resets the register to its
 * start value, feeds each byte through ProcessByte, then returns Value.
 */
namespace Core.Programmers
{
    public class Crc24 : IBaseCrc
    {
        private int crc = 11994318;
        public uint Value
        {
            get
            {
                return (uint)this.crc;
            }

        }
        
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
            crc = 11994318;
        }
        
        private void ProcessByte(int b)
        {
            // Puts the byte in bits 16–23, so each of the eight left shifts moves one of its bits
            // up to the tested bit.
            crc ^= b << 16;
            for (int i = 0; i < 8; i++)
            {
                crc <<= 1;
                if ((crc & 16777216) != 0)
                {
                    crc ^= 25578747;
                }
            }
        }
    }
}
