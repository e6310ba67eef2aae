using Localization;

namespace Core.Converters
{
	/// <summary>
	/// Состояние выхода при срабатывании
	/// </summary>
	public class ActiveModeConverter : BaseByteToStringConverter
	{
		/// <summary>
		/// Codes 0 and 1 use the same texts as NormalModeConverter. Codes 2–6 are the remaining
		/// states.
		/// </summary>
		public override void FillModes()
		{
			this.modes.Add(0, LocString.KeyToString("@+BaseBSLRelayID783"));
			this.modes.Add(1, LocString.KeyToString("@+BaseBSLRelayID323"));
			this.modes.Add(2, LocString.KeyToString("@+RelayID45"));
			this.modes.Add(3, LocString.KeyToString("@+RelayID46"));
			this.modes.Add(4, LocString.KeyToString("@+RelayID43"));
			this.modes.Add(5, LocString.KeyToString("@+RelayID44"));
			this.modes.Add(6, LocString.KeyToString("@+Relays_InfoID856"));
		}
	}
}
