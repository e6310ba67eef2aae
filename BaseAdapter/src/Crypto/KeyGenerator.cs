/*
 * Expands a key of at least eight bytes into a table of 2*(raund+1) 16-bit words. It mixes the key
 * words into a table seeded from constants and returns the table as 32 little-endian bytes. The
 * one-argument overload uses 5 rounds, which gives 12 words.
 */
namespace BaseAdapter.Crypto
{
    public class KeyGenerator
    {
        public static byte[] CreateS2Key(byte[] key, int raund)
        {
            int t1;
            ushort t2, t3;
            ushort n = 2;

            int number = (int)(2 * (raund + 1));
            int i;
            ushort SeedIndex;
            ushort[] RawKey = new ushort[4];
            ushort[] Key = new ushort[number];

            i = 16 / n - 1;

            RawKey[3] = 0;
            // Packs key bytes 0 to 7 into four words, low byte first: RawKey[j] = key[2j] +
            // key[2j+1]*256.
            for (; i >= 0; i--)
            {
                RawKey[i / n] = (ushort)((RawKey[i / n] << 8) + key[i]);
            }

            Key[0] = 0x5163;

            for (i = 1; i < number; i++)
            {
                Key[i] = (ushort)(Key[i - 1] + 0x79B9);
            }

            t1 = t2 = t3 = SeedIndex = 0;

            // Runs 3*number mixing steps, which is 36 for 5 rounds. i cycles through the table and
            // SeedIndex through the four key words. t3 and t1 carry the last value written to
            // each.
            for (i = 0; t2 < 3 * number; t2++)
            {

                t3 = Key[i] = (ushort)rolw((ushort)(Key[i] + (t1 + t3)), 3);
                t1 = RawKey[SeedIndex] = (ushort)rolw((ushort)(RawKey[SeedIndex] + (t1 + t3)), (ushort)(t1 + t3));

                i = (i + 1) % number;
                SeedIndex = (ushort)((SeedIndex + 1) % 4);
            }

            byte[] result = new byte[32];

            int x;
            for (x = 0; x < result.Length; x++)
            {
                // With 12 words only bytes 0 to 23 are filled and the rest stay zero. A table of
                // more than 16 words is cut to its first 16.
                if (x / 2 >= Key.Length)
                    break;

                if ((x & 1) > 0)
                    result[x] = (byte)(Key[x / 2] >> 8);
                else
                    result[x] = (byte)Key[x / 2];
            }

            return result;
        }

        /// <summary>
        /// Rotate bits of X left Y times
        /// </summary>
        private static ushort rolw(ushort X, ushort Y)
        {
            // Only the low four bits of Y count, so a shift of 0 or 16 leaves X unchanged.
            return (ushort)(X << (Y & 0xF) | X >> (16 - (Y & 0xF)));
        }

        public static byte[] CreateS2Key(byte[] key)
        {
            return CreateS2Key(key, 5);
        }
    }
}
