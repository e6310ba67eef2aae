using System;
using System.ComponentModel;
using System.Globalization;
using Localization;

namespace Core.Managment
{
    /// <summary>
    /// Признак задержки: "@+ManagmentDelay" (см. DelaysIndication) или "-"
    /// </summary>
    public class DelayConvertor : BooleanConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A bool or a string bool.TryParse accepts, in any case, maps to the localized delay
            // text or "-". Other values come back as their own text. Null goes to the base
            // converter.
            if (destinationType == typeof(string) && value != null)
            {
                bool flag;
                if (value is bool)
                    flag = (bool)value;
                else if (!bool.TryParse(value.ToString(), out flag))
                    return value.ToString();
                return flag ? LocString.KeyToString("@+ManagmentDelay") : "-";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
