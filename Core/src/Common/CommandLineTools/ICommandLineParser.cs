/*
 * Command line parser contract: a setup hook, one call per argument, a finishing hook, then
 * queries for Valid or Invalid state and whether to stop.
 */
namespace Core.Common.CommandLineTools
{
    public enum ParserState { Valid, Invalid }
    public interface ICommandLineParser
	{
        void BeforeSetArguments();
		void SetArgument(string argument);
		void AfterSetArguments();
		ParserState GetState();
		bool StopRequired();
	}
}
