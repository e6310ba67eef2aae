using System;
using System.ComponentModel;
using System.Globalization;
using Localization;

namespace Core
{
	/// <summary>
	/// Логическое значение текстом "Да"/"Нет"
	/// </summary>
	public class BoolTextConverter : BooleanConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
			object value, Type destinationType)
		{
			// Non-bool values that parse as "true" or "false" also get the localized text;
			// anything else is returned as its plain string.
			if (destinationType == typeof(string) && value != null)
			{
				bool flag;
				if (value is bool)
					flag = (bool)value;
				else if (!bool.TryParse(value.ToString(), out flag))
					return value.ToString();
				return flag ? LocString.KeyToString("Yes") : LocString.KeyToString("No");
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var text = value as string;
			if (text != null)
			{
				// Only the exact localized Yes/No texts are mapped here; other strings go to
				// BooleanConverter.
				if (text == LocString.KeyToString("Yes"))
					return true;
				if (text == LocString.KeyToString("No"))
					return false;
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
