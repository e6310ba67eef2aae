using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace Core
{
	/// <summary>
	/// Список связей (Guid) в таблице свойств: показывается число элементов, сам список - в редакторе коллекции
	/// </summary>
	public class LinkedListConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
			object value, Type destinationType)
		{
			// A three-item list shows "(3)". Null or a non-collection value shows "(0)". Invariant
			// culture keeps the digits fixed.
			if (destinationType == typeof(string))
			{
				var list = value as ICollection;
				return string.Format(CultureInfo.InvariantCulture, "({0})", list == null ? 0 : list.Count);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
