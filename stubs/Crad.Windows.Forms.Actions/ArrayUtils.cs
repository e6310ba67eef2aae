// Stand-in for the outside library Crad (Crad.Utils.ArrayUtils), written for Telvanor from its callers.
namespace Crad.Utils
{
    public static class ArrayUtils
    {
        /// <summary>True when the array holds at least one element.</summary>
        public static bool ArrayAny<T>(T[] array)
        {
            return array != null && array.Length > 0;
        }
    }
}
