using System;
using System.ComponentModel;
using System.Globalization;

namespace Core.Managment
{
    /// <summary>
    /// Состояние задержки взятия (GuardEnum) текстом из описаний значений (LocalizedDescription)
    /// </summary>
    public class GuardOnConvertor : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null)
            {
                // таблица управления передает уже строку (имя значения)
                GuardEnum guard;
                // The control table passes the value name. Enum.TryParse also accepts a number
                // string, so "7" becomes the undefined value 7 and is shown as "7". Unparsable
                // text is returned unchanged.
                if (value is GuardEnum)
                    guard = (GuardEnum)value;
                else if (!Enum.TryParse(value.ToString(), out guard))
                    return value.ToString();
                // Shows the localized description, or the value name if the value has no
                // description.
                return LocalizedDescriptionAttribute.GetDescription(guard);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
