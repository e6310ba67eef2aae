/*
 * Shows a switch's partition number as text: 1 to 126 appear as plain numbers, 127 as the
 * no-partition label, and 0 or null as the no-selection label.
 */
using System;
using Core.Converters;
using System.ComponentModel;
using System.Globalization;
using Localization;

namespace Core.DeviceTypes
{
    public class SwitchPartitionNumberConverter : BaseIntToStringConverter
    {
        public override object  ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
 	        if(destinationType == typeof(string))
            {
                // Zero is not among the modes, so it is handled here before the base conversion
                // runs; the cast expects a boxed int.
                if (value == null || (int)value == 0)
                {
                    return Resources.NoSelectedPartition;
                }
                else
                    return base.ConvertTo(context, culture, value, destinationType);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override void FillModes()
        {
            for (int i = 1; i <= 126; i++)
            {
                modes.Add(i, i.ToString());
            }
            modes.Add(127, Resources.SwitchNoPartition);
        }
    }
}
