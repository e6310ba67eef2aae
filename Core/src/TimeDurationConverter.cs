using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Core.Converters;
using Core.DeviceTypes;

namespace Core
{
	/// <summary>
	/// Длительность оповещателя: код - текст из списка длительностей самого оповещателя (IAlert.GetDelays)
	/// </summary>
	public class TimeDurationConverter : BaseByteToStringConverter
	{
		/// <summary>
		/// Without an instance there is nothing to list, because the delays come only from the
		/// IAlert being edited.
		/// </summary>
		public override void FillModes()
		{
		}

		public override void FillModes(BaseCustomInfo info)
		{
			var alert = info as IAlert;
			// An info that is not an IAlert leaves the previous modes untouched.
			if (alert == null)
				return;
			this.modes.Clear();
			foreach (KeyValuePair<int, string> delay in alert.GetDelays())
			{
				// Modes are keyed by byte, so codes outside 0-255 are dropped; a delay of 256
				// never appears.
				if (delay.Key >= byte.MinValue && delay.Key <= byte.MaxValue)
					this.modes[(byte)delay.Key] = delay.Value;
			}
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
			object value, Type destinationType)
		{
			// Modes are refilled on every conversion so they match the instance being converted.
			if (context != null)
				FillModes(context.Instance as BaseCustomInfo);
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (context != null)
				FillModes(context.Instance as BaseCustomInfo);
			return base.ConvertFrom(context, culture, value);
		}
	}
}
