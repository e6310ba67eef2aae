/*
 * A state vector whose color is transparent and whose text is the localized string for key
 * "@+BError".
 */
namespace Core.Managment
{
	using System.Drawing;

	using Localization;

	public class AdapterExceptionStateVector : BaseStateVector
	{
		public override Color ToColor()
		{
			return Color.Transparent;
		}

		public override string ToString()
		{
			return LocString.KeyToString("@+BError");
		}
	}
}
