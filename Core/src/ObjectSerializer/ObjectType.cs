/*
 * Object shapes a serializer distinguishes: simple, array, class, list and dictionary.
 */
using System;
using System.Collections.Generic;

namespace Core.ObjectSerializer
{
    public enum ObjectType { Simple, Array, Class, List, Dictionary }
}
