/*
 * Type converter for a drop-down of values: derived classes fill modes with T values and their
 * display strings, and the keys form an exclusive standard-value list. ConvertTo looks up a
 * value's string and ConvertFrom finds the key for a string. Both GetStandardValues and ConvertTo
 * to string first call FillModes with the context's instance, so the choices can depend on the
 * edited object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Core.Common
{
	public abstract class CustomTypeToStringConverter<T> : System.ComponentModel.StringConverter
	{

		#region private fields

		private System.ComponentModel.TypeConverter.StandardValuesCollection values;

		protected readonly Dictionary<T, string> modes = new Dictionary<T, string>();

		#endregion

		#region constructors/destructors

		protected CustomTypeToStringConverter()
		{

		}

		#endregion

		#region public methods

		public virtual void FillModes()
		{

		}

		/// <summary>
		/// Default does nothing. The info argument is null when the context instance is not a
		/// BaseCustomInfo.
		/// </summary>
		public virtual void FillModes(BaseCustomInfo info)
		{

		}

		#endregion

		#region public overrides

		public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destType)
		{
			return destType == typeof(T) || destType == typeof(string);
		}

		/// <summary>
		/// Reverse lookup by text: with modes {1: "Low"}, "Low" gives 1, while "High" matches
		/// nothing and is returned unchanged as a string. A null value throws on ToString; if two
		/// keys share a string, the first one enumerated wins.
		/// </summary>
		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			foreach (KeyValuePair<T, string> pair in modes)
			{
				if (pair.Value == value.ToString())
					return pair.Key;
			}
			return value;
		}

		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value is T && destinationType == typeof(string))
			{
				if (context != null)
					FillModes(context.Instance as BaseCustomInfo);
				foreach (KeyValuePair<T, string> pair in modes)
				{
					T key = pair.Key;
					if (key.Equals(value))
						return pair.Value;
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
		{
			if (context != null)
				FillModes(context.Instance as BaseCustomInfo);
			// The list holds T keys, not strings; their display text comes through ConvertTo.
			values = new System.ComponentModel.TypeConverter.StandardValuesCollection(new List<T>(modes.Keys));
			return values;
		}

		#endregion
	}
}
