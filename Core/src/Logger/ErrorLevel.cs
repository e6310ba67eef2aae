
/*
 * Logging levels, each with a localized description key looked up in Strings; values run from Info
 * at 0 to Fatal at 4, with Debug at 3 above Error at 2.
 */
namespace Core.Logger
{
    public enum ErrorLevel
    {
        [LocalizedDescription("ErrorLevel_Info", typeof(Strings))]
        Info,
        [LocalizedDescription("ErrorLevel_Warning", typeof(Strings))]
        Warning, 
        [LocalizedDescription("ErrorLevel_Error", typeof(Strings))]
        Error, 
        [LocalizedDescription("ErrorLevel_Debug", typeof(Strings))]
        Debug, 
        [LocalizedDescription("ErrorLevel_Fatal", typeof(Strings))]
        Fatal
    }
}
