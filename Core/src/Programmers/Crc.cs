/*
 * Abstract block of bytes at a fixed offset and size that collects the parts of DataMaps falling
 * inside its window and checksums them. Subclasses decide through Accept which maps belong.
 * SetData copies a map's overlapping bytes to the matching position in the buffer, GetCRC runs a
 * supplied IBaseCrc over the whole buffer, and Reset refills the buffer with defaultValue.
 */
using System;

namespace Core.Programmers
{
    public abstract class Crc
    {
        protected int offset;
        protected int size;
        protected byte defaultValue;
        protected byte[] data;
        public abstract bool Accept(DataMap map);

        protected Crc(int offset, int size)
        {
            this.offset = offset;
            this.size = size;
            data = new byte[size];
        }

        public int Offset
        {
            get { return offset; }
        }
        public int Size
        {
            get { return size; }
        }

        /// <summary>
        /// Only the low 24 bits of the checksum are kept; for example, 0x12ABCDEF becomes
        /// 0x00ABCDEF.
        /// </summary>
        public int GetCRC(IBaseCrc crc)
        {
            var res = ((int)crc.ProcessAndGetCRC(data));
            return  res & 0x00ffffff;
        }

        /// <summary>
        /// Handles four overlap cases in order: map inside the window, map starting inside and
        /// running past the end, map starting before and ending inside, and map covering the
        /// window. Example: with a window at 1024 of size 1024 and a 100-byte map at 2000, the
        /// second case copies Math.Min(100, 1024-976) = 48 bytes to buffer index 976.
        /// </summary>
        public void SetData(DataMap map)
        {
            var mapData = map.GetMap();
            // this_offset |X| ___________ |+| ___________ |=| _______________ |_| ___________ |_| ___ |
            // map_offset      |X| ___________ |+| ___________ |=| _____________ |_|
            if (this.offset <= map.Offset && this.offset + this.size >= map.Offset + map.Size)
            {
                Array.Copy(mapData, 0, data, map.Offset - this.offset, mapData.Length);
                return;
            }

            // map       |оффсет|________|___________|___________|_________|
            // this|оффсет|______|________|___________|___________|_________|
            if (this.offset <= map.Offset && this.offset + this.size > map.Offset)
            {
                Array.Copy(mapData, 0, data, map.Offset - this.offset, Math.Min(mapData.Length, data.Length - (map.Offset - this.offset)));
                return;
            }
            // map       |оффсет|________|___________|___________|_________|
            //                   |оффсет|______|______|___________|_________|  this
            if (this.offset < map.Offset + map.Size && this.offset + this.size >= map.Offset + map.Size)
            {
                Array.Copy(mapData, this.offset - map.Offset, data, 0, Math.Min(mapData.Length, mapData.Length - (this.offset - map.Offset)));
            }
            // map  |оффсет|________|___________|___________|_________|
            //          |оффсет|______|______|  this
            if (map.Offset < this.offset && map.Offset + map.Size > this.offset + this.size)
            {
                Array.Copy(mapData, this.offset - map.Offset, data, 0, data.Length);
            }
        }

        /// <summary>
        /// Returns the live buffer, not a copy, so a caller's writes change later CRC results.
        /// </summary>
        public byte[] GetData()
        {
            return data;
        }

        public void Reset()
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = defaultValue;
                continue;
            }
        }

        public override string ToString()
        {
            // Always formats with a new Crc32, whatever IBaseCrc callers pass to GetCRC elsewhere.
            return string.Format(@"<=== CRC: 0x{0:X8} ===>", GetCRC(new Crc32()));
        }
    }
}
