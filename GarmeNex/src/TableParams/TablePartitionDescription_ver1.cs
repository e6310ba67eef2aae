/*
 * Maps eight 16-byte IntROM rows from offset 512, each one full-row column, created as
 * RowDescription_ver1.
 */
using Core.Programmers;

namespace GarmeNex.TableParams
{
    public class TablePartitionDescription_ver1 : DataMapTable
    {
        private const int rowSize = 16;
        private const int rowsCount = 8;
        /// <summary>
        /// 512 plus 8 rows of 16 bytes ends at 640, where TableUserDescription_ver1 begins.
        /// </summary>
        private const int tableOffset = 512;

        public TablePartitionDescription_ver1():base(DataMapType.IntROM, rowSize, tableOffset, rowsCount)
        {
            SetColumn(0, rowSize, 0, 0, 0);
        }

        public override DataMapRow CreateRow()
        {
            return new RowDescription_ver1(this);
        }

        public override byte[] GetMap()
        {
            return base.GetMap((byte)0);
        }
    }
}
