namespace Core.DeviceTypes
{
	/// <summary>
	/// Частота контроля устройства контроллером сегмента (LonDevice.SegmentControlFreq): те же коды 0..4
	/// </summary>
	public class ControlFreqTypeConverterSegmentController : ControlFreqTypeConverterSegment
	{
	}
}
