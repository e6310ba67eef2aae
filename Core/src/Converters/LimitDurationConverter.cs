using Localization;

namespace Core.Converters
{
	/// <summary>
	/// Ограничение времени работы выхода: те же длительности, что у задержки, 0 - без ограничения
	/// </summary>
	public class LimitDurationConverter : DelayDurationConverter
	{
		public override void FillModes()
		{
			base.FillModes();
			// Uses the indexer because key 0 already exists after base.FillModes, and Add would
			// throw.
			this.modes[0] = LocString.KeyToString("@+RelayID47");
		}
	}
}
