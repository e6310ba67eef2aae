/*
 * Holds InternalEventTypeCode, a shared compile-time int constant set to 1000.
 */
namespace Core.Events
{
    public sealed class Consts
    {
        public const int InternalEventTypeCode = 1000;
    };
}
