using Core.Programmers;

namespace GarmeNex.TableParams
{
    /// <summary>
    /// Eight rows of 8 from offset 192 end at 192 + 8 × 8 = 256, where TableUser_ver1 starts;
    /// resizing either table shifts the other.
    /// </summary>
    public class TableUserGroup_ver1 : DataMapTable
    {
        private const int rowSize = 8;
        private const int rowsCount = 8;
        private const int tableOffset = 192;
        public TableUserGroup_ver1():
            base(DataMapType.IntROM,rowSize, tableOffset, rowsCount)
        {
            SetColumn(0, 0, 1, 0, 0);	//Разрешено взятие на охрану
            SetColumn(1, 0, 1, 0, 1);	//Базовый тип пользователя
            SetColumn(2, 0, 1, 0, 2);	//Доступны функции TTM
            SetColumn(3, 0, 1, 0, 3);	//Доступны реле
            SetColumn(4, 0, 1, 1, 0);	//Разрешено сбрасывать тревоги
            SetColumn(5, 0, 2, 2, 0);	//Доступ к TSM
            SetColumn(6, 0, 2, 2, 4);	//Доступ к TTM
            SetColumn(7, 1, 0, 3, 0);	//Глобальные разделы
            SetColumn(8, 1, 0, 4, 0);	//Разрешено управлять тревогами (разделами)
            SetColumn(9, 1, 0, 5, 0);	//Запрещенные разделы
        }

        public override DataMapRow CreateRow()
        {
            return new RowUserGroup_ver1(this);
        }

        public override byte[] GetMap()
        {
            return base.GetMap((byte)0);
        }
    }
}
