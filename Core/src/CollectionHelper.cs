/*
 * Null-checked extension helpers for arrays and lists that test for any element or fetch the
 * first. Each one throws ArgumentNullException, without a parameter name, on null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Auto, CharSet= CharSet.Auto)]
public static class CollectionHelper
{
	public static bool ArrayAny<T>(this T[] source)
	{
		if (source == null)
		{
			throw new ArgumentNullException();
		}
		return source.Length != 0;
	}

	public static bool ListAny<T>(this List<T> source)
	{
		if (source == null)
		{
			throw new ArgumentNullException();
		}
		return source.Count != 0;
	}

	public static T ListFirstOrDefault<T>(this List<T> source)
	{
		if (source == null)
		{
			throw new ArgumentNullException();
		}
		if (source.Count > 0)
		{
			return source[0];
		}
		// An empty list yields default(T), which cannot be told apart from a stored default value
		// at index zero.
		return default(T);
	}
}
