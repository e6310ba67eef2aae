using Localization;

namespace Core.Converters
{
	/// <summary>
	/// Тип реле (Relay.RelayType)
	/// </summary>
	public class RelayTypeConverter : BaseByteToStringConverter
	{
		public override void FillModes()
		{
			// Code 6 and codes 13–30 are not listed, and 31 is. Values outside the list fall back
			// to base conversion.
			this.modes.Add(0, LocString.KeyToString("@+Relays_InfoID1070"));
			this.modes.Add(1, LocString.KeyToString("@+Relays_InfoID459"));
			this.modes.Add(2, LocString.KeyToString("@+RelayID63"));
			this.modes.Add(3, LocString.KeyToString("@+RelayID64"));
			this.modes.Add(4, LocString.KeyToString("@+BaseRelayID951"));
			this.modes.Add(5, LocString.KeyToString("@+BaseBSLRelayID952"));
			this.modes.Add(7, LocString.KeyToString("@+proxyID1142"));
			this.modes.Add(8, LocString.KeyToString("@+Relays_InfoID650"));
			this.modes.Add(9, LocString.KeyToString("@+Relays_InfoID1063"));
			this.modes.Add(10, LocString.KeyToString("@+Relays_InfoID309"));
			this.modes.Add(11, LocString.KeyToString("@+BaseRelayID437"));
			this.modes.Add(12, LocString.KeyToString("@+Relays_InfoID419"));
			this.modes.Add(31, LocString.KeyToString("@+BaseBSLRelayID672"));
		}
	}
}
