namespace Core.Common
{
    public enum ApplicationType { Unknown, Configurator, Control, HardwareServer, IntegralServer, Master, Test }
}
