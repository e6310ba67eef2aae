using System.Reflection;

namespace Core
{
    /// <summary>
    /// Сведения о сборках программы.
    /// </summary>
    public static class AssemblyHelper
    {
        /// <summary>Номер сборки (Build) запущенной программы.</summary>
        public static int GetEntryAssemblyBuild()
        {
            return Assembly.GetEntryAssembly().GetName().Version.Build;
        }
    }
}
