using System.Globalization;
using Core.Converters;

namespace Core.DeviceTypes
{
	/// <summary>
	/// Частота контроля устройства сегментом (LonDevice.ControlFreq): код 0..4
	/// </summary>
	public class ControlFreqTypeConverterSegment : BaseByteToStringConverter
	{
		public override void FillModes()
		{
			// Each code is shown as its own digit, independent of culture.
			for (byte i = 0; i <= 4; i++)
				this.modes.Add(i, i.ToString(CultureInfo.InvariantCulture));
		}
	}
}
