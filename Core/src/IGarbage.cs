/*
 * Contract with one Clean method, which IAllowDenyInfo extends.
 */
namespace Core
{
    public interface IGarbage
    {
        void Clean();
    }
}
