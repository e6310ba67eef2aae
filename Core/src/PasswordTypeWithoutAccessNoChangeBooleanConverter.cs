using Core.Converters;
using Localization;

namespace Core
{
	/// <summary>
	/// Тип пароля пользователя (HWUser.PasswordType): цифровой код, бесконтактный ключ или без доступа
	/// </summary>
	public class PasswordTypeWithoutAccessNoChangeBooleanConverter : BaseByteToStringConverter
	{
		public override void FillModes()
		{
			// Keys 0, 1 and 2 are the stored byte values; a value outside them has no text in this
			// converter.
			this.modes.Add(0, LocString.KeyToString("@+PasswordType_Digital"));
			this.modes.Add(1, LocString.KeyToString("@+PasswordType_Proximity"));
			this.modes.Add(2, LocString.KeyToString("@+PasswordType_WithoutAccess"));
		}
	}
}
