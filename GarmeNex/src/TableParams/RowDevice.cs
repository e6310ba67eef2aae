namespace GarmeNex.TableParams
{
	using System.Linq;
	using Core.Programmers;

	public class RowDevice : DataMapRow
	{
		/// <summary>
		/// New rows start with fixed defaults. As the comments below say, 255 in items 4 and 6
		/// means none.
		/// </summary>
		public RowDevice(DataMap parent) : base(parent)
		{
			// Тип устройства контроллер.
			GetItem(2).SetValue(2);

			GetItem(3).SetValue(Enumerable.Repeat<byte>(0xFF, 4).ToArray());

			// Нет дополнительного распределения.
			GetItem(4).SetValue(255);

			// Защита от сброса тревог нет
			GetItem(6).SetValue(255);
		}
	}
}
