/*
 * Casts an ICloneable's Clone result to T, throwing InvalidCastException when the types differ.
 */
using System;

namespace Core.Events
{
    public static class IClonableExtensions
    {
        public static T Clone<T>( this T own )
            where T : ICloneable
        {
            return (T)own.Clone();
        }
    }
}
