/*
 * Describes two 16-byte IntRAM rows from offset 441, each with a six-byte column 0 and a one-byte
 * column 1 at byte 6, built as RowProximity_ver1.
 */
using Core.Programmers;

namespace GarmeNex.TableParams
{
    public class TableProximity_ver1 : DataMapTable
    {
        private const int rowLenght = 16;
        private const int rowsCount = 2;
        private const int mapOffset = 441;

        public TableProximity_ver1() : base(DataMapType.IntRAM, rowLenght, mapOffset, rowsCount)
        {
            SetColumn(0, 6, 0, 0, 0);	//радиокод 
            SetColumn(1, 1, 0, 6, 0);	//тип датчика
        }

        public override DataMapRow CreateRow()
        {
            return new RowProximity_ver1(this);
        }
    }
}
