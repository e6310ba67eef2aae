/*
 * Three reader states; Started is 0, so it is the default.
 */
namespace Core
{
    public enum StateReaderState { Started, Paused, Stoped }
}
