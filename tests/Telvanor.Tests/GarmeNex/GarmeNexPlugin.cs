using System.IO;
using Core;
using DataManager;
using Engine;
using Engine.EventParser;
using Engine.PluginLoader;
using Xunit;

namespace Telvanor.Tests.GarmeNex
{
    /// <summary>
    /// Loads the built GarmeNex.dll from the tests' "plugins" folder, as the programs' start does.
    /// </summary>
    public static class GarmeNexPlugin
    {
        public static string Folder
        {
            // The folder sits beside the test assembly, not in the AppDomain's base folder, which
            // is the SDK's folder.
            get { return Path.Combine(Path.GetDirectoryName(typeof(GarmeNexPlugin).Assembly.Location), "plugins"); }
        }

        public static void Load()
        {
            Assert.NotNull(Telvanor.Configuration.Configuration.Instance);
            // A data manager is registered only when none exists, so one a test has already
            // registered stays.
            if (ApplicationManager.Instance.GetDataController() == null)
            {
                // the parser factory reads the parser ids through the data controller
                var model = new DataModel();
                ApplicationManager.Instance.RegisterDataManager(model, new DataController(model));
            }
            // Both factories are emptied before loading, so each Load starts without the infos and
            // parsers of an earlier one.
            DevFactory.Instance.Dispose();
            EventParserFactory.Instance.Dispose();
            PluginLoader.LoadPluginsFromFolder(Folder, DevFactory.Instance, EventParserFactory.Instance);
        }
    }
}
