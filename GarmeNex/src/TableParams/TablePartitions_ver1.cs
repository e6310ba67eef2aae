using Core.Programmers;

namespace GarmeNex.TableParams
{
    /// <summary>
    /// Eight rows of 4 from offset 32 end at 32 + 8 × 4 = 64 in the IntROM map.
    /// </summary>
    public class TablePartitions_ver1 : DataMapTable
    {
        private const int rowSize = 4;
        private const int rowsCount = 8;
        private const int tableOffset = 32;
        public TablePartitions_ver1() : base(DataMapType.IntROM, 4, tableOffset, rowsCount)
        {
            // Column indexes 0–6 are fixed positions; keep them in step with the trailing comments
            // when adding fields.
            SetColumn(0, 0, 4, 0, 0); //BypassMs
            SetColumn(1, 0, 4, 0, 4); //Время задержки постановки
            SetColumn(2, 0, 4, 1, 0); //Время задержки снятия
            SetColumn(3, 0, 4, 1, 4); //Длительность тревоги пожар, ч
            SetColumn(4, 0, 6, 2, 0); //Длительность звучания сирены, ч
            SetColumn(5, 0, 1, 2, 6); //Прерывистый звук тревоги пожар
            SetColumn(6, 0, 1, 2, 7); //Звук связи
        }

        public override DataMapRow CreateRow()
        {
            return new RowPartition_ver1(this);
        }
    }
}
