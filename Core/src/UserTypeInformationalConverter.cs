using Core.Converters;
using Localization;

namespace Core
{
	/// <summary>
	/// Тип пользователя (HWUser.UserType, только чтение): обычный или системный
	/// </summary>
	public class UserTypeInformationalConverter : BaseByteToStringConverter
	{
		/// <summary>
		/// Codes 0 and 1 are the only ones; any other code has no text here.
		/// </summary>
		public override void FillModes()
		{
			this.modes.Add(0, LocString.KeyToString("@+UserType_Ordinary"));
			this.modes.Add(1, LocString.KeyToString("@+UserType_System"));
		}
	}
}
