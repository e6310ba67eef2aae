using Core.Converters;
using Localization;

namespace Core
{
	/// <summary>
	/// Тип пароля резервного (корневого) пользователя (HWUser.PasswordTypeRoot): всегда цифровой код
	/// </summary>
	public class PasswordTypeWithoutAccessBooleanReserveConverter : BaseByteToStringConverter
	{
		public override void FillModes()
		{
			// Only code 0 is registered, so no other password type gets a display string here.
			this.modes.Add(0, LocString.KeyToString("@+PasswordType_Digital"));
		}
	}
}
