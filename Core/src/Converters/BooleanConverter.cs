/*
 * Five BooleanConverter subclasses that show bool properties as label pairs looked up with
 * LocString.KeyToString. Each ConvertFrom returns true for exactly the label its ConvertTo
 * produces for true, so values round-trip. Any other string, including the other label or unknown
 * text, becomes false. The label for true varies by class: BooleanOnOffTypeConverter shows true as
 * Off, and BooleanNoYesTypeConverter shows it as No.
 */
using System;
using System.ComponentModel;
using Localization;

namespace Core.Converters
{
	public class BooleanAcceptConverter : BooleanConverter
	{
		/// <summary>
		/// Returns the label for any destType; value must be a non-null bool or the cast throws.
		/// </summary>
		public override Object ConvertTo(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture,
			Object value,
			Type destType)
		{
			// Convert to string
			return ((bool)value) ?
				LocString.KeyToString( "Accepted" )
				: LocString.KeyToString( "Rejected" );
		}

		public override Object ConvertFrom(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture, Object value)
		{
			// The cast throws InvalidCastException for input that is not a string; the comparison
			// with the label is exact and case-sensitive.
			return ((string)value == LocString.KeyToString( "Accepted" ));
		}
	}

	public class BooleanOffOnTypeConverter : BooleanConverter
	{
		public override Object ConvertTo(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture,
			Object value,
			Type destType)
		{
			// Convert to string
			value = value ?? false;
			return ((bool)value == false) ?
				LocString.KeyToString( "Off" )
				: LocString.KeyToString( "On" );
		}

		public override Object ConvertFrom(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture, Object value)
		{
			return ((string)value == LocString.KeyToString( "On" ));
		}
	}

	public class BooleanOnOffTypeConverter : BooleanConverter
	{
		/// <summary>
		/// Shows true as Off and false as On; ConvertFrom mirrors this by returning true for Off.
		/// </summary>
		public override Object ConvertTo(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture,
			Object value,
			Type destType)
		{
			// Convert to string
			return ((bool)value) ?
				LocString.KeyToString( "Off" )
				: LocString.KeyToString( "On" );
		}

		public override Object ConvertFrom(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture, Object value)
		{
			return ((string)value == LocString.KeyToString( "Off" ));
		}
	}

	public class BooleanNoYesTypeConverter : BooleanConverter
	{
		/// <summary>
		/// Shows true as No and false as Yes, mirrored by ConvertFrom returning true for No.
		/// </summary>
		public override Object ConvertTo(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture,
			Object value,
			Type destType)
		{
			// Convert to string
			return ((bool)value) ?
				LocString.KeyToString( "No" )
				: LocString.KeyToString( "Yes" );
		}

		public override Object ConvertFrom(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture, Object value)
		{
			return ((string)value == LocString.KeyToString( "No" ));
		}
	}

	public class BooleanYesNoTypeConverter : BooleanConverter
	{
		/// <summary>
		/// Shows true as Yes and false as No, and ConvertFrom returns true only for the Yes label.
		/// </summary>
		public override Object ConvertTo(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture,
			Object value,
			Type destType)
		{
			// Convert to string
			return ((bool)value) ?
				LocString.KeyToString( "Yes" )
				: LocString.KeyToString( "No" );
		}

		public override Object ConvertFrom(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture, Object value)
		{
			return ((string)value == LocString.KeyToString( "Yes" ));
		}
	}
}
