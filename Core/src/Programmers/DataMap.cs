/*
 * Models a memory image as a byte buffer and reads or writes fields inside it down to single bits.
 * DataMap owns the buffer, optionally pre-filled with a mask byte, and its set method copies a
 * value item into it as whole bytes or bit by bit. DataMapItem has two roles: built from a value
 * and an address it is a payload for set; built with a parent map and a template of byte and bit
 * offsets and sizes, it reads and writes that field in the parent's Data and converts implicitly
 * to bool, integers and byte arrays. DataMapRow takes its length and column templates from a
 * DataMapTable and hands out column accessors over its own buffer.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Core.Programmers
{
    /// <summary>
    /// Класс представления карты электрона в памяти
    /// </summary>
    public class DataMap
    {
        /// <summary>
        /// Single-bit masks indexed by bit number 0–7, least significant first; mask0 holds their
        /// complements for clearing the same bit. Every bit read and write below goes through these
        /// two tables.
        /// </summary>
        public static byte[] mask1 = new byte[] { 0x01, 0x02, 0x04, 0x08, 0x10, 0x20, 0x40, 0x80 };
        public static byte[] mask0 = new byte[] { 0xfe, 0xfd, 0xfb, 0xf7, 0xef, 0xdf, 0xbf, 0x7f };

        /// <summary>
        /// Start position reported by Offset and ToString; DataMapRow changes it through SetOffset,
        /// and set reads it from a value item as the starting bit inside the target byte.
        /// </summary>
        protected int offset;
        protected int size;
        protected byte[] data;
        protected DataMapType mapType;
        /// <summary>
        /// True only when the mask constructor was used; ToString then also prints the mask.
        /// </summary>
        protected bool memSetter;
        protected byte mask;

        /// <summary>
        /// Zero-filled buffer of size bytes; size 0 gives the empty buffer that the accessor
        /// constructors of DataMapItem start with.
        /// </summary>
        public DataMap(DataMapType type, int size, int offset)
        {
            this.memSetter = false;
            this.mapType = type;
            this.data = new byte[size];
            for (int index = 0; index < size; ++index)
                this.data[index] = 0;
            this.size = size;
            this.offset = offset;
        }

        /// <summary>
        /// Every byte starts as mask, e.g. mask 0xFF gives an all-ones image, so bytes that set
        /// never touches keep that fill.
        /// </summary>
        public DataMap(DataMapType type, int size, int offset, byte mask)
        {
            this.memSetter = true;
            this.mapType = type;
            this.size = size;
            this.offset = offset;
            this.mask = mask;
            this.data = new byte[size];
            for (int index = 0; index < size; ++index)
                this.data[index] = mask;
        }

        public byte Mask
        {
            get
            {
                return this.mask;
            }
        }

        public bool MemSetter
        {
            get
            {
                return this.memSetter;
            }
        }

        public DataMapType MapType
        {
            get
            {
                return this.mapType;
            }
        }

        public int Offset
        {
            get
            {
                return this.offset;
            }
        }

        /// <summary>
        /// Returns the live buffer rather than a copy; DataMapItem accessors write through it
        /// straight into the parent.
        /// </summary>
        public virtual byte[] Data
        {
            get
            {
                return this.data;
            }
        }

        public int Size
        {
            get
            {
                return this.size;
            }
        }

        /// <summary>
        /// Copies a value item into the buffer at item.Addres. Size counts bits: 8 or more copies
        /// Size/8 whole bytes upward from the address; fewer writes the low Size bits of
        /// item.Data[0] one at a time, starting at bit item.Offset of that byte.
        /// </summary>
        public void set(DataMapItem item)
        {
            int address = item.Addres;
            int offset = item.Offset;
            int size = item.Size;
            byte[] data = item.Data;
            if (size >= 8)
            {
                for (int index2 = 0; index2 < size / 8; ++index2)
                    this.data[address + index2] = data[index2];
            }
            else
            {
                for (int index2 = 0; index2 < size; ++index2)
                {
                    // Target bit wraps every 8: with Offset 6 and Size 3, the bits go to bits 6
                    // and 7 of data[Addres] and to bit 0 of data[Addres-1].
                    int index3 = (index2 + offset) % 8;
                    if ((data[index2 / 8] & DataMap.mask1[index2 % 8]) != 0)
                        this.data[address] |= DataMap.mask1[index3];
                    else
                        this.data[address] &= DataMap.mask0[index3];
                    // After bit 7 the field continues in the byte below, so bit fields written
                    // here grow toward lower addresses, whereas the template accessors step
                    // upward.
                    if (index3 == 7)
                        --address;
                }
            }
        }

        /// <summary>
        /// Both map getters return the live buffer here; they are virtual, so a derived map may
        /// return something else.
        /// </summary>
        public virtual byte[] GetMap()
        {
            return this.data;
        }

        public virtual byte[] GetTransparentMap()
        {
            return this.data;
        }

        /// <summary>
        /// A null or too-short array leaves the buffer unchanged without error; a longer one is cut
        /// to the buffer length, e.g. 10 bytes into an 8-byte map copies only the first 8.
        /// </summary>
        public virtual void SetMap(byte[] arr)
        {
            if (arr == null || arr.Length < this.data.Length)
                return;
            for (int index = 0; index < this.data.Length; ++index)
                this.data[index] = arr[index];
        }

        /// <summary>
        /// Offset and Size print as eight hex digits, e.g. Offset 16 shows as 0x00000010.
        /// </summary>
        public override string ToString()
        {
            if (this.memSetter)
                return string.Format("[DataMap Type={0} Offset=0x{1:X8} Size=0x{2:X8}, Mask=0x{3:X2}]", this.MapType, this.Offset, this.Size, this.Mask);
            return string.Format("[DataMap Type={0} Offset=0x{1:X8} Size=0x{2:X8}]", this.MapType, this.Offset, this.Size);
        }

        /// <summary>
        /// Formats the bytes from offset onward as two-digit uppercase hex separated by spaces,
        /// e.g. {0x0A, 0xFF} gives "0A FF"; null gives the marker $EMPTY$, and an offset at or past
        /// the end gives an empty string.
        /// </summary>
        protected static string ArrayToString(byte[] bytes, int offset)
        {
            if (bytes == null)
                return "$EMPTY$";
            StringBuilder stringBuilder = new StringBuilder();
            for (int index = offset; index < bytes.Length; ++index)
            {
                string str = Convert.ToString(bytes[index], 16);
                if (str.Length == 1)
                    str = "0" + str;
                stringBuilder.Append(str.ToUpper() + " ");
            }
            return stringBuilder.ToString().Trim();
        }

        /// <summary>
        /// Inclusive at both ends: IsBetween(1, 5, 5) is true and IsBetween(1, 5, 0) false; a low
        /// bound above the high bound makes every value false.
        /// </summary>
        protected static bool IsBetween(int lowBound, int highBound, int value)
        {
            if (value >= lowBound)
                return value <= highBound;
            return false;
        }

        protected static bool IsBetween(ushort lowBound, ushort highBound, ushort value)
        {
            if (value >= lowBound)
                return value <= highBound;
            return false;
        }

        protected static bool IsBetween(uint lowBound, uint highBound, uint value)
        {
            if (value >= lowBound)
                return value <= highBound;
            return false;
        }

        /// <summary>
        /// Reverses the given array in place and returns that same array, so the caller's array
        /// changes too.
        /// </summary>
        protected static byte[] Reverser(byte[] inBytes)
        {
            Array.Reverse(inBytes);
            return inBytes;
        }

        /// <summary>
        /// Swaps the two bytes of value, e.g. 0x1234 becomes 0x3412; both conversions use the same
        /// BitConverter layout, so the result does not depend on machine byte order.
        /// </summary>
        protected static ushort Reverser(ushort value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            return BitConverter.ToUInt16(bytes, 0);
        }

        /// <summary>
        /// Byte and short bounds are widened and passed to the int overload.
        /// </summary>
        protected static bool IsBetween(byte lowBound, byte highBound, byte value)
        {
            return DataMap.IsBetween((int)lowBound, (int)highBound, (int)value);
        }

        protected static bool IsBetween(short lowBound, short highBound, short value)
        {
            return DataMap.IsBetween((int)lowBound, (int)highBound, (int)value);
        }
    }

    /// <summary>
    /// One field or value. An item built with a parent and a template reads and writes a field in
    /// parent.Data; an item built from a value and an address is only a payload for DataMap.set and
    /// stores neither, so the To* and SetValue members need one of the other constructors.
    /// </summary>
    public sealed class DataMapItem : DataMap
    {
        // * Позиция текущего элемента в памяти
        private readonly int address;
        // * Размер переменной в байтах
        private readonly int byteSize;
        //Размер переменной в битах
        private readonly int bitSize;
        //Смещение для начала размещения в байтах
        private readonly int offsetByte;
        //Смещение для начала размещения в битах
        private readonly int offsetBit;
        /// <summary>
        /// Map whose Data the accessors read and write.
        /// </summary>
        private readonly DataMap parent;
        /// <summary>
        /// Layout used by every accessor; the item's own byte and bit fields are not read by them.
        /// </summary>
        private readonly DataMapItem template;

        /// <summary>
        /// Builds a bare template: only the four layout values, no parent, NoSet type and an empty
        /// buffer.
        /// </summary>
        private DataMapItem(int byteSize, int bitSize, int offsetByte, int offsetBit)
          : base(DataMapType.NoSet, 0, 0)
        {
            this.byteSize = byteSize;
            this.bitSize = bitSize;
            this.offsetByte = offsetByte;
            this.offsetBit = offsetBit;
        }

        /// <summary>
        /// Binds an existing column template to a parent map; DataMapRow.GetItem uses this to reach
        /// a column inside its row.
        /// </summary>
        public DataMapItem(DataMap parent, DataMapItem template)
          : base(parent.MapType, 0, 0)
        {
            this.parent = parent;
            this.template = template;
        }

        public DataMapItem(DataMapItem template)
          : base(DataMapType.Template, 0, 0)
        {
            this.template = template;
        }

        /// <summary>
        /// Creates its own template from the same four values, because the accessors read the
        /// layout only from the template.
        /// </summary>
        public DataMapItem(DataMap parent, int byteSize, int bitSize, int offsetByte, int offsetBit)
          : base(parent.MapType, 0, 0)
        {
            this.parent = parent;
            this.byteSize = byteSize;
            this.bitSize = bitSize;
            this.offsetByte = offsetByte;
            this.offsetBit = offsetBit;
            this.template = new DataMapItem(byteSize, bitSize, offsetByte, offsetBit);
        }

        /// <summary>
        /// Payload for set: a single bit placed at bit offset of the byte at addres, stored as 0 or
        /// 1.
        /// </summary>
        public DataMapItem(DataMap parent, bool value, int addres, int offset)
          : base(parent.MapType, 1, offset)
        {
            this.address = addres;
            this.offset = offset;
            this.size = 1;
            this.data = new byte[1];
            if (value)
                this.data[0] = 1;
            else
                this.data[0] = 0;
        }

        /// <summary>
        /// Payload of size bits taken from the low bits of value; a size below 8 takes set's bit
        /// path.
        /// </summary>
        public DataMapItem(DataMap parent, byte value, int addres, int offset, int size)
          : base(parent.MapType, 1, offset)
        {
            this.address = addres;
            this.offset = offset;
            this.size = size;
            this.data = new byte[1];
            this.data[0] = value;
        }

        /// <summary>
        /// Stored little-endian in two bytes; with size 16, set copies both, low byte first at
        /// addres, while sizes under 8 read only the low byte.
        /// </summary>
        public DataMapItem(DataMap parent, short value, int addres, int offset, int size)
          : base(parent.MapType, 1, offset)
        {
            this.address = addres;
            this.offset = offset;
            this.size = size;
            this.data = new byte[2];
            this.data[0] = (byte)value;
            this.data[1] = (byte)((uint)value >> 8);
        }

        /// <summary>
        /// Size 8 makes set copy exactly one whole byte to addres.
        /// </summary>
        public DataMapItem(DataMap parent, byte value, int addres)
          : base(parent.MapType, 1, 0)
        {
            this.address = addres;
            this.size = 8;
            this.data = new byte[1];
            this.data[0] = value;
        }

        /// <summary>
        /// size is given in bytes and stored in bits, e.g. size 2 becomes 16, so set copies the two
        /// low bytes of value, low byte first, upward from addres.
        /// </summary>
        public DataMapItem(DataMap parent, int value, int addres, int size)
          : base(parent.MapType, 1, size)
        {
            this.address = addres;
            this.size = size * 8;
            this.data = new byte[4];
            this.data[0] = (byte)((uint)value & (uint)byte.MaxValue);
            this.data[1] = (byte)((uint)value >> 8 & (uint)byte.MaxValue);
            this.data[2] = (byte)((uint)value >> 16 & (uint)byte.MaxValue);
            this.data[3] = (byte)((uint)value >> 24 & (uint)byte.MaxValue);
        }

        /// <summary>
        /// value must hold at least size bytes; set later writes them unchanged upward from addres.
        /// </summary>
        public DataMapItem(DataMap parent, byte[] value, int addres, int size)
          : base(parent.MapType, 1, size)
        {
            this.address = addres;
            this.size = size * 8;
            this.data = new byte[size];
            for (int index = 0; index < size; ++index)
                this.data[index] = value[index];
        }

        public int Addres
        {
            get
            {
                return this.address;
            }
        }

        public int ByteSize
        {
            get
            {
                return this.byteSize;
            }
        }

        public int BitSize
        {
            get
            {
                return this.bitSize;
            }
        }

        public int OffsetByte
        {
            get
            {
                return this.offsetByte;
            }
        }

        public int OffsetBit
        {
            get
            {
                return this.offsetBit;
            }
        }

        public bool ToBool()
        {
            // Bit numbers count from bit 0 of Data[0]: OffsetByte 2 and OffsetBit 3 give bit 19,
            // which is mask 0x08 of Data[2].
            int index = this.template.OffsetByte * 8 + this.template.OffsetBit;
            return (this.parent.Data[index / 8] & DataMap.mask1[index % 8]) > 0;
        }

        /// <summary>
        /// Reads at most 8 bits of the field, lowest first, into bits 0–7 of the result; a wider
        /// field is cut to its first 8 bits, and a zero-width field returns 0.
        /// </summary>
        public byte ToByte()
        {
            byte result = 0;
            int startBit = this.template.OffsetByte * 8 + this.template.OffsetBit;
            // Field width in bits is ByteSize*8 + BitSize, e.g. ByteSize 1 and BitSize 4 give 12.
            int endBit = startBit + this.template.ByteSize * 8 + this.template.BitSize;
            int bitCount = Math.Min(8, endBit - startBit);
            for (int index1 = 0; index1 < bitCount; ++index1)
            {
                int index2 = startBit + index1;
                if ((this.parent.Data[index2 / 8] & DataMap.mask1[index2 % 8]) != 0)
                    result |= DataMap.mask1[index1];
                else
                    result &= DataMap.mask0[index1];
            }
            return result;
        }

        /// <summary>
        /// Truncates the 32-bit read to 16 bits, so a wider field keeps only its low part.
        /// </summary>
        public short ToShort()
        {
            return (short)this.ToInt();
        }

        public ushort ToUShort()
        {
            return (ushort)this.ToInt();
        }

        /// <summary>
        /// Collects up to 32 bits, crossing byte boundaries toward higher addresses. There is no
        /// sign extension: a 4-bit field of all ones returns 15, while a full 32-bit field can come
        /// out negative.
        /// </summary>
        public int ToInt()
        {
            int result = 0;
            int startBit = this.template.OffsetByte * 8 + this.template.OffsetBit;
            int endBit = startBit + this.template.ByteSize * 8 + this.template.BitSize;
            int bitCount = Math.Min(32, endBit - startBit);
            for (int index1 = 0; index1 < bitCount; ++index1)
            {
                int index2 = startBit + index1;
                if ((this.parent.Data[index2 / 8] & DataMap.mask1[index2 % 8]) != 0)
                    result |= 1 << index1;
            }
            return result;
        }

        /// <summary>
        /// Same bit walk as ToInt, returned unsigned.
        /// </summary>
        public uint ToUint()
        {
            uint result = 0;
            int startBit = this.template.OffsetByte * 8 + this.template.OffsetBit;
            int endBit = startBit + this.template.ByteSize * 8 + this.template.BitSize;
            int bitCount = Math.Min(32, endBit - startBit);
            for (int index1 = 0; index1 < bitCount; ++index1)
            {
                int index2 = startBit + index1;
                if ((this.parent.Data[index2 / 8] & DataMap.mask1[index2 % 8]) != 0)
                    result |= 1U << index1;
            }
            return result;
        }

        /// <summary>
        /// Sets or clears only the field's first bit; the other bits of that byte keep their
        /// values.
        /// </summary>
        public void SetValue(bool value)
        {
            int index = this.template.OffsetByte * 8 + this.template.OffsetBit;
            if (value)
                this.parent.Data[index / 8] |= DataMap.mask1[index % 8];
            else
                this.parent.Data[index / 8] &= DataMap.mask0[index % 8];
        }

        /// <summary>
        /// Writes the low width bits of value, lowest first, e.g. width 4 with 0x1F writes 1111 and
        /// drops the rest; past 32 bits the shifted value is 0, so any extra field bits are
        /// cleared.
        /// </summary>
        public void SetValue(int value)
        {
            int startBit = this.template.OffsetByte * 8 + this.template.OffsetBit;
            int endBit = startBit + this.template.ByteSize * 8 + this.template.BitSize;
            int bitCount = endBit - startBit;
            uint bits = (uint)value;
            for (int index2 = 0; index2 < bitCount; ++index2)
            {
                int index3 = startBit + index2;
                if ((bits & 1) > 0)
                    this.parent.Data[index3 / 8] |= DataMap.mask1[index3 % 8];
                else
                    this.parent.Data[index3 / 8] &= DataMap.mask0[index3 % 8];
                bits >>= 1;
            }
        }

        /// <summary>
        /// Unsigned counterpart of SetValue(int), with the same width and clearing rules.
        /// </summary>
        public void SetValue(uint value)
        {
            int startBit = this.template.OffsetByte * 8 + this.template.OffsetBit;
            int endBit = startBit + this.template.ByteSize * 8 + this.template.BitSize;
            int bitCount = endBit - startBit;
            uint bits = value;
            for (int index2 = 0; index2 < bitCount; ++index2)
            {
                int index3 = startBit + index2;
                if ((bits & 1) > 0)
                    this.parent.Data[index3 / 8] |= DataMap.mask1[index3 % 8];
                else
                    this.parent.Data[index3 / 8] &= DataMap.mask0[index3 % 8];
                bits >>= 1;
            }
        }

        /// <summary>
        /// Copies ByteSize whole bytes from OffsetByte into a new array; OffsetBit and BitSize are
        /// ignored, so only byte-aligned fields read correctly here.
        /// </summary>
        public byte[] ToArray()
        {
            int offsetByte = this.template.OffsetByte;
            int byteSize = this.template.ByteSize;
            byte[] numArray = new byte[byteSize];
            for (int index = 0; index < byteSize; ++index)
                numArray[index] = this.parent.Data[index + offsetByte];
            return numArray;
        }

        /// <summary>
        /// Length must equal ByteSize exactly; a wrong length is rejected before anything is
        /// written, so a failed call leaves the parent untouched.
        /// </summary>
        public void SetValue(byte[] value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            int offsetByte = this.template.OffsetByte;
            int byteSize = this.template.ByteSize;
            if (byteSize != value.Length)
                throw new ArgumentException(string.Format("Превышение длины Байт-массива {0} при {1}", value.Length, byteSize));
            for (int index = 0; index < byteSize; ++index)
                this.parent.Data[index + offsetByte] = value[index];
        }

        /// <summary>
        /// These conversions let a field be used directly as a value, e.g. int n = row.GetItem(0);
        /// each one reads the parent at the moment of conversion.
        /// </summary>
        public static implicit operator bool(DataMapItem item)
        {
            return item.ToBool();
        }

        public static implicit operator byte(DataMapItem item)
        {
            return item.ToByte();
        }

        public static implicit operator short(DataMapItem item)
        {
            return item.ToShort();
        }

        public static implicit operator ushort(DataMapItem item)
        {
            return item.ToUShort();
        }

        public static implicit operator int(DataMapItem item)
        {
            return item.ToInt();
        }

        public static implicit operator uint(DataMapItem item)
        {
            return item.ToUint();
        }

        public static implicit operator byte[](DataMapItem item)
        {
            return item.ToArray();
        }
    }

    /// <summary>
    /// One row of a DataMapTable, held in its own buffer of the table's RowLenght bytes and
    /// described by the table's column templates.
    /// </summary>
    public class DataMapRow : DataMap
    {
        // -=# Cодержит элементы строки в порядке объявления #=-
        private readonly Dictionary<int, DataMapItem> rowHeader = new Dictionary<int, DataMapItem>();
        // * Позиция( индекс ) текущего элемента в памяти
        private int index = -1;
        // * Родительский набор
        private readonly DataMap parent;

        /// <summary>
        /// parent must be a DataMapTable, otherwise the casts throw InvalidCastException; the
        /// dictionary from the field initializer is replaced by the table's RowHeader.
        /// </summary>
        public DataMapRow(DataMap parent)
          : base(parent.MapType, ((DataMapTable)parent).RowLenght, 0)
        {
            this.parent = (DataMap)parent;
            this.rowHeader = ((DataMapTable)parent).RowHeader;
        }

        /// <summary>
        /// Stays -1 until SetIndex is called.
        /// </summary>
        public int Index
        {
            get
            {
                return this.index;
            }
        }

        public int Columns
        {
            get
            {
                return this.rowHeader.Count;
            }
        }

        public DataMap Parent
        {
            get
            {
                return this.parent;
            }
        }

        /// <summary>
        /// Accessor over this row's own buffer, not the table's, using the column's template; an
        /// unknown column key throws KeyNotFoundException.
        /// </summary>
        public DataMapItem GetItem(int currentIndex)
        {
            return new DataMapItem((DataMap)this, this.rowHeader[currentIndex]);
        }

        /// <summary>
        /// currentIndex is not used: the item's own Addres decides where set writes within the row.
        /// </summary>
        public void SetItem(int currentIndex, DataMapItem item)
        {
            this.set(item);
        }

        /// <summary>
        /// Changes only the offset that Offset and ToString report; the row's bytes stay where they
        /// are.
        /// </summary>
        public void SetOffset(int currentOffset)
        {
            this.offset = currentOffset;
        }

        public void SetIndex(int currentIndex)
        {
            this.index = currentIndex;
        }

        public override string ToString()
        {
            // Bytes print as spaced hex after the 0x prefix, e.g. "value=0x0A FF".
            return string.Format("  [DataMapRow Offset=0x{0:X8}, value=0x{1}]", this.offset, DataMap.ArrayToString(this.GetMap(), 0));
        }
    }
}
