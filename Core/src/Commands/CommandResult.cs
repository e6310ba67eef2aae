/*
 * Abstract command result: a CommandResultState, a byte payload, and whether payload data is
 * present.
 */
namespace Core.Commands
{
    public enum CommandResultState { NoProcess, Ok, Error };

    public abstract class CommandResult
    {
        public abstract CommandResultState GetState();
        public abstract byte[] GetData();
        public abstract bool ContainsData();
    }
}
