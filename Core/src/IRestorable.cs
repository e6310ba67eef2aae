/*
 * Internal contract with a single RestoreData method, visible only within this assembly.
 */
namespace Core
{
    internal interface IRestorable
    {
        void RestoreData();
    }
}
