using System;
using System.ComponentModel;
using System.Globalization;

namespace Core.Converters
{
	/// <summary>
	/// Тип реле для отладки (Relay.DebugRelayType, только чтение): код и, если известно, название
	/// </summary>
	public class DebugRelayTypeConverter : RelayTypeConverter
	{
		/// <summary>
		/// Disables the drop-down, so the value is only displayed.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return false;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
			object value, Type destinationType)
		{
			if (value is byte && destinationType == typeof(string))
			{
				string name;
				// A known code shows as "code (name)", e.g. 7 → "7 (…)". A code missing from
				// RelayTypeConverter, such as 6, shows as the bare number "6".
				if (this.modes.TryGetValue((byte)value, out name))
					return string.Format("{0} ({1})", value, name);
				return value.ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
