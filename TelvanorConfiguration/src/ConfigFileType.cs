/*
 * Lists configuration file kinds with fixed integer values, zero being Default.
 */
namespace Telvanor.Configuration
{
    public enum ConfigFileType
    {
        Default = 0,
        Configurator = 1,
        ARM = 2,
        SWServer = 3,
        HWServer = 4,
        Mshs = 5
    }
}
