using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Telvanor.GUI.Common.Forms;
using Telvanor.GUI.Common.Forms.FormManager;
using WeifenLuo.WinFormsUI.Docking;

namespace Telvanor.Tests
{
    /// <summary>
    /// The settings a program has after its first run, saved for the user the test starts with: the language,
    /// and a layout for every window arrangement (the test host is not the program, so FormManager finds no
    /// UserLayouts.cfg beside it). Without them a fresh machine's settings make the tests depend on their order.
    /// </summary>
    internal static class FirstRun
    {
        /// <summary>
        /// The test host runs from the SDK's folder (xunit.runner.json: no app domain), so that is the
        /// AppDomain's base folder: the folders the programs ship beside them are made there before any test.
        /// </summary>
        [ModuleInitializer]
        internal static void ProgramFolders()
        {
            // A module initializer runs before any code of this assembly, so every test finds
            // these folders even when it runs first or alone.
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "languages"));
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "Locale"));
        }

        /// <summary>
        /// Writes the language and an empty layout for each FormLayout only where no value is
        /// stored yet, so a setting already present is kept. The file is saved before FormManager
        /// reloads, so the reload reads the layouts just written.
        /// </summary>
        internal static void Settings()
        {
            var settings = Telvanor.Configuration.Configuration.Instance;
            settings.SetParameter("LastLanguage", "default.xml");
            var empty = new MemoryStream();
            // An empty DockPanel's saved XML is a layout with no forms placed. It is stored as
            // Base64 because the setting holds text.
            new DockPanel().SaveAsXml(empty, Encoding.Unicode);
            foreach (FormLayout layout in Enum.GetValues(typeof(FormLayout)))
                if (settings.GetParameter(layout + "_layout") == null)
                    settings.SetUserParameter(layout + "_layout", Convert.ToBase64String(empty.ToArray()));
            settings.SaveToFile();
            FormManager.Instance.ReloadLayouts();
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>The compiler's mark for a module initializer (.NET Framework has no such type).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
