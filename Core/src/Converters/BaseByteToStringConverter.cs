/*
 * Property-grid converter that shows byte values as the display strings in modes and offers those
 * bytes as the only selectable values. Subclasses fill modes in FillModes(), which the base
 * constructor calls. They may also refill modes for each edited object through
 * FillModes(BaseCustomInfo), which GetStandardValues calls before building the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Core.Converters
{
	public abstract class BaseByteToStringConverter : StringConverter
	{
		private StandardValuesCollection standardValues;

		public abstract void FillModes();

		/// <summary>
		/// modes is already initialised when this runs, but a derived constructor's body has not
		/// run yet, so FillModes must not rely on it.
		/// </summary>
		protected BaseByteToStringConverter()
		{
			FillModes();
		}

		protected readonly Dictionary<Byte, String> modes = new Dictionary<Byte, String>();

		public virtual void FillModes( BaseCustomInfo info )
		{
			
		}

		public override bool GetStandardValuesSupported( ITypeDescriptorContext context )
		{
			return true;
		}

		public override bool GetStandardValuesExclusive( ITypeDescriptorContext context )
		{
			return true;
		}

		public override bool CanConvertTo( ITypeDescriptorContext context, Type destType )
		{
			return destType == typeof( byte ) || destType == typeof( String );
		}

		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			// Linear search by display text; unknown text is returned unchanged rather than
			// converted. With modes {1:"Low", 2:"High"}, "High" gives (byte)2 and "Mid" stays
			// "Mid".
			foreach (var value1 in modes)
			{
				if (value1.Value == value.ToString())
				{
					return value1.Key;
				}
			}
			return value;
		}

		public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture,
			object value, Type destinationType )
		{
			if (value is byte && destinationType == typeof( String ))
			{
				foreach (var value1 in modes)
				{
					if (value1.Key == (byte)value)
					{
						return value1.Value;
					}
				}
			}

			// Non-byte values, other target types and bytes missing from modes fall through to the
			// base StringConverter.
			return base.ConvertTo( context, culture, value, destinationType );
		}

		public override StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
		{
			// Runs on every call; context must be non-null, and the argument is null when the
			// edited object is not a BaseCustomInfo.
			FillModes( context.Instance as BaseCustomInfo );
			this.standardValues = new StandardValuesCollection( modes.Keys );
			return this.standardValues;
		}
	}

}
