/*
 * Reports a relay normal mode as a single byte.
 */
namespace Core
{
    public interface IContainRelayNormalMode
    {
        byte GetRelayNormalMode();
    }
}
