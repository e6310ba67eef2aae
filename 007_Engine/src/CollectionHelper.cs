using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Auto, CharSet= CharSet.Auto)]
internal static class CollectionHelper
{
	internal static bool ArrayAny<T>(T[] source)
	{
		if (source == null)
		{
			throw new ArgumentNullException();
		}
		return source.Length != 0;
	}

	internal static bool ListAny<T>(List<T> source)
	{
		if (source == null)
		{
			throw new ArgumentNullException();
		}
		return source.Count != 0;
	}

	internal static T ListFirstOrDefault<T>(List<T> source)
	{
		if (source == null)
		{
			throw new ArgumentNullException();
		}
		if (source.Count > 0)
		{
			return source[0];
		}
		return default(T);
	}
}
