using Localization;

namespace Core.Converters
{
	/// <summary>
	/// Задержка включения выхода (код длительности - текст)
	/// </summary>
	public class DelayDurationConverter : BaseByteToStringConverter
	{
		public override void FillModes()
		{
			// Codes 1–3 are not defined. The list is 0 and then 4 through 15.
			this.modes.Add(0, LocString.KeyToString("@+Relays_InfoID663"));
			this.modes.Add(4, LocString.KeyToString("@+RelayID18"));
			this.modes.Add(5, LocString.KeyToString("@+Relays_InfoID134"));
			this.modes.Add(6, LocString.KeyToString("@+Relays_InfoID180"));
			this.modes.Add(7, LocString.KeyToString("@+RelayID21"));
			this.modes.Add(8, LocString.KeyToString("@+RelayID29"));
			this.modes.Add(9, LocString.KeyToString("@+BaseStreletcInfoID83"));
			this.modes.Add(10, LocString.KeyToString("@+Partition_InfoID107"));
			this.modes.Add(11, LocString.KeyToString("@+AlertID132"));
			this.modes.Add(12, LocString.KeyToString("@+AlertID179"));
			this.modes.Add(13, LocString.KeyToString("@+Partition_InfoID89"));
			this.modes.Add(14, LocString.KeyToString("@+RelayID28"));
			this.modes.Add(15, LocString.KeyToString("@+RelayID34"));
		}
	}
}
