using Core.Programmers;

namespace GarmeNex.TableParams
{
    /// <summary>
    /// 32 rows of 8 from offset 256 end at 256 + 32 × 8 = 512, where TablePartitionDescription_ver1
    /// starts.
    /// </summary>
    public class TableUser_ver1 : DataMapTable
    {
        private const int rowSize = 8;
        private const int rowsCount = 32;
        private const int tableOffset = 256;
        public TableUser_ver1()
            : base(DataMapType.IntROM, rowSize, tableOffset, rowsCount)
        {
            // Column indexes match the numbers in the trailing comments; keep both in step when
            // adding fields.
            SetColumn(0, 6, 0, 0, 0);   //0 сотовый телефон
            SetColumn(1, 0, 5, 6, 0);   //1 сотовый телефон
            SetColumn(2, 0, 3, 7, 4);   //2 Локальный бит [3]пользователь отключен, [2]тревожная кнопка, [1]…[0] номер группы
            SetColumn(3, 0, 1, 7, 7);   //3 признак "Первичный он-лайн пользователь"
            SetColumn(4, 0, 1, 7, 3);   //4 признак "Пользователь удален"
            SetColumn(5, 0, 3, 7, 0);   //5 резерв
        }

        public override DataMapRow CreateRow()
        {
            return new RowUser_ver1(this);
        }

        public override byte[] GetMap()
        {
            return base.GetMap((byte)0);
        }
    }
}
