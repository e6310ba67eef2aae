using System;
using System.ComponentModel;
using System.Globalization;
using Localization;

namespace GarmeNex
{
    /// <summary>
    /// Режим индикации ТМ: по разделам индикации или по шлейфам
    /// </summary>
    internal class IndicationTMTypeConverter : BooleanConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            // true shows the loop label; false or any non-bool value shows the other label.
            return (value is bool && (bool)value)
                ? LocString.KeyToString("@+Шлейфы для индикации")
                : LocString.KeyToString("@+KS_InfoID970");
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Only the exact loop label converts to true; any other string converts to false.
            return (string)value == LocString.KeyToString("@+Шлейфы для индикации");
        }
    }
}
