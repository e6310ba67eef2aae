namespace GarmeNex.TableParams
{
	using Core.Programmers;

	public class TableDevices : DataMapTable
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public TableDevices() : base(DataMapType.IntROM, 24, 0x530, 16)
		{
			defaultValue = 0x00;
			SetColumn(0, 2, 0, 0, 0);
			SetColumn(1, 0, 5, 2, 0);
			SetColumn(2, 0, 3, 2, 5);
			SetColumn(3, 4, 0, 3, 0);
			SetColumn(4, 1, 0, 7, 0);
			SetColumn(5, 0xF, 0, 8, 0);
			SetColumn(6, 1, 0, 0x17, 0);

			for (int i = 0; i < 16; ++i)
			{
				// All 16 rows are populated up front, so the map has no empty slots.
				var row = new RowDevice(this);
				SetRow(i, row);
			}
		}

		/// <summary>
		/// Создание строки списка устройств
		/// </summary>
		/// <returns></returns>
		public override DataMapRow CreateRow()
		{
			return new RowDevice(this);
		}

		/// <summary>
		/// Генерация блока выгрузки для списка устройств
		/// </summary>
		/// <returns></returns>
		public override byte[] GetMap()
		{
			return GetMap(defaultValue);
		}
	}
}
