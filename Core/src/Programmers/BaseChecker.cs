/*
 * A Crc block over a fixed address window, tagged with a DataMapType and an index, whose buffer is
 * prefilled with a default byte. Accept decides whether a DataMap's byte range overlaps the
 * window, so that its bytes can then be copied in through SetData.
 */
using System;

namespace Core.Programmers
{
    public class BaseChecker : Crc
    {
        public const int BLOCK_SIZE = 1024;
        readonly int index;
        private readonly DataMapType type;

        /// <summary>
        /// The fill is skipped for zero because the base constructor's new byte array is already
        /// all zeros. defaultValue is stored as well, so Reset restores the same fill.
        /// </summary>
        public BaseChecker(DataMapType type, int start, int index, byte defaultValue)
            : base(start, BLOCK_SIZE)
        {
            this.type = type;
            this.index = index;
            this.defaultValue = defaultValue;
            if (defaultValue != 0)
                for (int i = 0; i < BLOCK_SIZE; i++)
                    data[i] = defaultValue;
        }

        /// <summary>
        /// Same as the other constructor, but with a caller-chosen block size instead of
        /// BLOCK_SIZE.
        /// </summary>
        public BaseChecker(DataMapType type, int start, int index, byte defaultValue, int blockSize)
            : base(start, blockSize)
        {
            this.type = type;
            this.index = index;
            this.defaultValue = defaultValue;
            if (defaultValue != 0)
                for (int i = 0; i < blockSize; i++)
                    data[i] = defaultValue;
        }

        public DataMapType Type
        {
            get { return type; }
        }

        public int Index
        {
            get { return index; }
        }

        /// <summary>
        /// Returns true when the ranges [offset, offset+size) share at least one byte. Example:
        /// this at 1024 with size 1024 accepts a map at 2000 of size 100 through the second test,
        /// but rejects a map at 2048, since neither range end is inclusive.
        /// </summary>
        public override bool Accept(DataMap map)
        {
            if (this.offset <= map.Offset && this.offset + this.size >= map.Offset + map.Size)
                return true;

            // map       |оффсет|________|___________|___________|_________|
            // this|оффсет|______|________|___________|___________|_________|
            if (this.offset <= map.Offset && this.offset + this.size > map.Offset)
                return true;
            // map       |оффсет|________|___________|___________|_________|
            //                   |оффсет|______|______|___________|_________|  this
            if (this.offset < map.Offset + map.Size && this.offset + this.size >= map.Offset + map.Size)
                return true;

            // This last case catches a map that covers the whole window.
            if (map.Offset <= this.offset && map.Offset + map.Size >= this.offset + this.size)
                return true;

            return false;
        }
    }
}
