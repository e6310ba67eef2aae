using System;
using System.Text;
using Core.Programmers;
using Xunit;

namespace Telvanor.Tests.Core
{
    public class DataMapCrcTests
    {
        [Fact]
        public void FieldsAreWrittenIntoTheTableBitByBit()
        {
            // This is an 8-byte IntROM table placed at offset 0x100.
            var map = new DataMap(DataMapType.IntROM, 8, 0x100);
            // From the expected table, the arguments read as byte count, bit count, byte position
            // and bit shift: this is 2 bytes at byte 1.
            var word = new DataMapItem(map, 2, 0, 1, 0);
            // This is 1 bit at byte 3, shifted by 4: true sets 0x10.
            var flag = new DataMapItem(map, 0, 1, 3, 4);
            // This is 4 bits at byte 4: 0xF5 keeps only 0x05.
            var nibble = new DataMapItem(map, 0, 4, 4, 0);

            word.SetValue(0x1234);
            flag.SetValue(true);
            nibble.SetValue(0xF5);

            // The value 0x1234 is stored little-endian as 0x34 at byte 1 and 0x12 at byte 2.
            Assert.Equal(new byte[] { 0, 0x34, 0x12, 0x10, 0x05, 0, 0, 0 }, map.GetMap());
            Assert.Equal(0x1234, word.ToInt());
            Assert.True(flag.ToBool());
            Assert.Equal(5, nibble.ToInt());
            // Three bytes do not fit in a 2-byte field, so the call throws.
            Assert.Throws<ArgumentException>(() => new DataMapItem(map, 2, 0, 6, 0).SetValue(new byte[3]));
        }

        [Fact]
        public void ChangedBlockIsDetectedByItsCrc()
        {
            // The block's byte 0 is address 1024, and bytes no map covers hold 0xFF.
            var block = new BaseChecker(DataMapType.IntROM, 1024, 1, 0xFF);
            // This is the CRC of the block before any data, to compare against later.
            int empty = block.GetCRC(new Crc32());

            var outside = new DataMap(DataMapType.IntROM, 16, 4096);
            var straddling = new DataMap(DataMapType.IntROM, 100, 1000);
            straddling.GetMap()[30] = 0x42; // address 1030: byte 6 of the block
            // Addresses 4096–4111 do not overlap the block.
            Assert.False(block.Accept(outside));
            // Addresses 1000–1099 overlap the block's first 76 bytes, so a map that starts before
            // the block is still accepted.
            Assert.True(block.Accept(straddling));

            block.SetData(straddling);
            Assert.Equal(0x42, block.GetData()[6]);
            // Byte 0 is address 1024, which is map byte 24 and still zero.
            Assert.Equal(0, block.GetData()[0]);
            // Byte 76 is address 1100, the first address past the map, so it keeps the 0xFF fill.
            Assert.Equal(0xFF, block.GetData()[76]);
            Assert.NotEqual(empty, block.GetCRC(new Crc32()));

            // Reset restores the fill, so the CRC matches the empty one again.
            block.Reset();
            Assert.Equal(empty, block.GetCRC(new Crc32()));
            // the device keeps the low 24 bits of the block's CRC-32 ("123456789" -> 0xCBF43926)
            Assert.Equal(0xCBF43926u, new Crc32().ProcessAndGetCRC(Encoding.ASCII.GetBytes("123456789")));
            // The mask keeps 24 bits, so the cast to int is always non-negative.
            Assert.Equal((int)(new Crc32().ProcessAndGetCRC(block.GetData()) & 0xFFFFFF), empty);
        }
    }
}
