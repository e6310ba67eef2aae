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
            // Build is the third version component: version 2.5.1234.7 gives 1234.
            return Assembly.GetEntryAssembly().GetName().Version.Build;
        }

        /// <summary>Заголовок сборки (AssemblyTitle, иначе имя файла сборки).</summary>
        public static string GetAssemblyTitle(Assembly assembly)
        {
            object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            // An AssemblyTitle attribute with an empty title counts as absent, so the file name is
            // used instead.
            if (attributes.Length > 0 && !string.IsNullOrEmpty(((AssemblyTitleAttribute)attributes[0]).Title))
                return ((AssemblyTitleAttribute)attributes[0]).Title;
            // CodeBase is a URI; only the file name without its extension is kept, so
            // ".../Core.dll" gives "Core".
            return System.IO.Path.GetFileNameWithoutExtension(assembly.CodeBase);
        }

        /// <summary>Полная версия сборки.</summary>
        public static string GetAssemblyVersion(Assembly assembly)
        {
            return assembly.GetName().Version.ToString();
        }

        /// <summary>Краткая версия сборки: Major.Minor.Build.</summary>
        public static string GetAssemblyShortVersion(Assembly assembly)
        {
            // ToString(3) drops Revision: 2.5.1234.7 becomes "2.5.1234".
            return assembly.GetName().Version.ToString(3);
        }

        /// <summary>Конфигурация сборки (release или debug), пустая строка, если не задана.</summary>
        public static string GetAssemblyConfiguration(Assembly assembly)
        {
            object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyConfigurationAttribute), false);
            // Only the first attribute is read.
            return attributes.Length == 0 ? string.Empty : ((AssemblyConfigurationAttribute)attributes[0]).Configuration;
        }
    }
}
