namespace GarmeNex.TableParams
{
using Core.Programmers;
	internal class TableDevices_ver1 : DataMapTable
	{
		
		private const int memOffset = 0x480;	// смещение
		private const int rowLenght = 1;	// длина строки
		private const int rowsCount	= 32;	// кол - во строк

		/// <summary>
		/// Конструктор
		/// </summary>
		public TableDevices_ver1() : base(DataMapType.IntROM, rowLenght, memOffset, rowsCount)
		{
			// 32 one-byte rows at 0x480 cover 0x480 to 0x49F. Both columns share the single byte
			// of each row.
			SetColumn(0, 0, 5, 0, 0);
			SetColumn(1, 0, 3, 0, 5);
		}

		/// <summary>
		/// Создание строки списка устройств
		/// </summary>
		/// <returns></returns>
		public override DataMapRow CreateRow()
		{
			return new RowDevice_ver1(this);
		}

		/// <summary>
		/// Генерация блока выгрузки для списка устройств
		/// </summary>
		/// <returns></returns>
		public override byte[] GetMap()
		{
			// Unset cells are written as 0xFF here, while TableDevices uses zero.
			return GetMap(0xFF);
		}
	}
}
