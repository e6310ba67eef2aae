/*
 * A single 128-byte row at offset 0x4B0 of the IntROM map, split into sixteen columns of 8 bytes
 * each (16 × 8 = 128).
 */
namespace GarmeNex.TableParams
{
	using System.Linq;
	using Core.Programmers;

	public class TableIDS : DataMapTable
	{
		private readonly DataMapRow row;

		/// <summary>
		/// Конструктор
		/// </summary>
		public TableIDS() : base(DataMapType.IntROM, 128, 0x4B0, 1)
		{
			defaultValue = 0x00;
			for (int i = 0; i < 16; ++i)
			{
				SetColumn(i, 8, 0, i * 8, 0);
			}
			row = new DataMapRow(this);
			SetRow(0, row);
			// Zero-filled at construction, so GetMap returns zeros until real data is loaded.
			row.SetMap(Enumerable.Repeat((byte)0x00, 128).ToArray());
		}

		/// <summary>
		/// Генерация блока выгрузки
		/// </summary>
		/// <returns></returns>
		public override byte[] GetMap()
		{
			return GetMap(defaultValue);
		}
	}
}
