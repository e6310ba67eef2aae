using Localization;

namespace Core.Converters
{
	/// <summary>
	/// Исходное (нормальное) состояние выхода
	/// </summary>
	public class NormalModeConverter : BaseByteToStringConverter
	{
		/// <summary>
		/// The only states are 0 and 1. The texts are shared with ActiveModeConverter codes 0 and
		/// 1.
		/// </summary>
		public override void FillModes()
		{
			this.modes.Add(0, LocString.KeyToString("@+BaseBSLRelayID783"));
			this.modes.Add(1, LocString.KeyToString("@+BaseBSLRelayID323"));
		}
	}
}
