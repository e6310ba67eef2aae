/*
 * Holds an IntROM data map of fixed-size rows created as RowHex, places rows at free slots with a
 * given offset, and writes all rows out as hex text.
 */
using System.Text;
using Core.Programmers;

namespace GarmeNex.HexLoader
{
    public class TableHex : DataMapTable
    {
        private const int tableOffset = 0;

        /// <summary>
        /// 0x18 is 24; the base receives 24 per row and 125000 rows.
        /// </summary>
        private const int rowSize = 0x18;

        private const int rowsCount = 125000;

        public TableHex() : 
            base(DataMapType.IntROM, rowSize, tableOffset, rowsCount)
        {
            SetColumn(0, 16, 0, 0, 0);
        }

        public override DataMapRow CreateRow()
        {
            return new RowHex(this);
        }

        /// <summary>
        /// The slot comes from GetFreeRowIndex, not from addres, which only becomes the row's
        /// offset. If no slot is free (-1), the item is dropped without any error.
        /// </summary>
        public void SetRowByAddres(int addres, DataMapRow item)
        {
            var index = GetFreeRowIndex();
            if (index == -1)
                return;
            if (item == null)
            {
                rowArray[index] = item;
            }
            else
            {
                rowArray[index] = item;
                rowArray[index].SetOffset(addres);
                rowArray[index].SetIndex(index);
            }
        }

        public override string ToString()
        {
            var builder = new StringBuilder();

            foreach (RowHex s in this)
            {
                // Each line is the offset as six uppercase hex digits, then the map text, then
                // CRLF. For example, offset 0x1A0 gives "0001A0: …".
                var str = string.Format("{0:X6}: {1}\r\n", s.Offset, DataMap.ArrayToString(s.GetMap(), 0));
                builder.Append(str);
            }

            return builder.ToString();
        }
    }
}
