/*
 * Distinguishes client-side from server-side running for code in the Commands namespace.
 */
namespace Core.Commands
{
    public enum RunType { ClientSide, ServerSide }
}
