/*
 * Returns the first element, or default(T) when the list is empty; a null list throws.
 */
using System;
using System.Collections.Generic;

internal static class ListHelper
{
    internal static T ListFirstOrDefault<T>(List<T> list)
    {
        if (list == null)
            throw new ArgumentNullException();
        return list.Count > 0 ? list[0] : default(T);
    }
}
