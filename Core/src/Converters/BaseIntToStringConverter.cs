using Core.Common;

namespace Core.Converters
{
	/// <summary>
	/// Базовый конвертер "целое значение - текст из списка" (выпадающий список в таблице свойств).
	/// Наследник заполняет modes в FillModes(); FillModes(BaseCustomInfo) может перезаполнить список по объекту.
	/// </summary>
	public abstract class BaseIntToStringConverter : CustomTypeToStringConverter<int>
	{
		protected BaseIntToStringConverter()
		{
			// The derived FillModes runs before the derived constructor body, as in
			// BaseByteToStringConverter.
			FillModes();
		}

		public abstract override void FillModes();
	}
}
