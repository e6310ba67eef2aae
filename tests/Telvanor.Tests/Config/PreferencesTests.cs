using System;
using System.IO;
using Core;
using Core.Common;
using Core.tree.TreeBuilders;
using DataManager;
using Engine;
using Xunit;
using Settings = Telvanor.Configuration.Configuration;

namespace Telvanor.Tests.Config
{
    public class PreferencesTests : IDisposable
    {
        private readonly string home = Path.Combine(Path.GetTempPath(), "telvanor-preferences-" + Guid.NewGuid());

        private readonly IApplicationUser user = Settings.Instance.CurrentUser;

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            Settings.Instance.CurrentUser = user;
            DevFactory.Instance.Dispose();
            if (Directory.Exists(home)) Directory.Delete(home, true);
        }

        [Fact]
        public void APreferenceOfTheConfigurationsRootUserIsReadBackAfterARestart()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            FirstRun.Settings();
            ApplicationManager.Instance.RegisterNetworkAdapter(new global::S1Adapter.AdapterFactory());
            global::Telvanor.Tests.GarmeNex.GarmeNexPlugin.Load();
            var model = new DataModel();
            var controller = new DataController(model);
            ApplicationManager.Instance.RegisterDataManager(model, controller);

            // File > New logs in the configuration's root user (2047, no login); the preference form saves under it
            controller.NewProject(BuilderTypeEnum.ArchiveBshs, ApplicationType.Configurator);
            IApplicationUser root = Settings.Instance.CurrentUser;
            Settings.Instance.SetUserParameter("LeftGripPanelShow", true);
            Settings.Instance.SaveToFile();

            // the next start: fresh settings, the same user logged in again
            var restarted = (Settings)Activator.CreateInstance(typeof(Settings), true);
            restarted.CurrentUser = root;
            restarted.LoadFromFile();
            Assert.True(restarted.GetBoolParameter("LeftGripPanelShow", false));
        }
    }
}
