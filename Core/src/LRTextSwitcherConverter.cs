using Core.Converters;

namespace Core
{
	/// <summary>
	/// Переключатель из двух текстов для исходного состояния оповещателя (Alert.NormalMode):
	/// те же значения, что у исходного состояния реле
	/// </summary>
	public class LRTextSwitcherConverter : NormalModeConverter
	{
	}
}
