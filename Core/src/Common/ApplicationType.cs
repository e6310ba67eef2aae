/*
 * Application kinds as one enum; Unknown comes first, so it is the zero default value.
 */
namespace Core.Common
{
    public enum ApplicationType { Unknown, Configurator, Control, HardwareServer, IntegralServer, Master, Test,
        Monitoring, Programmer, RemoteUser, Local, Client, AppServer, Desktop, StandaloneVersion, Simple,
        Locator, ARM_PTK, BtiViewer, WMONITOR, WEBVIEW, Administrator, WELSAVANConfigurator }
}
