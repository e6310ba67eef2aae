using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core;
using Core.Common;
using Core.tree.TreeBuilders;
using DataManager;
using Engine;
using Localization;
using Telvanor.GUI.Common.Forms.FormManager;
using Telvanor.GUI.Config.Forms.PreferenceForms;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;
using Settings = Telvanor.Configuration.Configuration;

namespace Telvanor.Tests.Config
{
    /// <summary>
    /// Settings.Instance, DevFactory.Instance and XDG_CONFIG_HOME are process-wide, so Dispose puts
    /// each back or clears it for the tests that run after this one.
    /// </summary>
    public class PreferencesTests : IDisposable
    {
        /// <summary>
        /// A new directory per test instance keeps runs from reading each other's settings files.
        /// </summary>
        private readonly string home = Path.Combine(Path.GetTempPath(), "telvanor-preferences-" + Guid.NewGuid());

        /// <summary>
        /// This is captured when the instance is built, before NewConfiguration logs in the root
        /// user, so Dispose can restore the earlier user.
        /// </summary>
        private readonly IApplicationUser user = Settings.Instance.CurrentUser;

        public void Dispose()
        {
            // The variable is unset before the directory is deleted, so nothing later writes
            // settings into a path that no longer exists.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            Settings.Instance.CurrentUser = user;
            // The plug-in loaded by NewConfiguration registers its types here, and they would stay
            // for the next test.
            DevFactory.Instance.Dispose();
            if (Directory.Exists(home)) Directory.Delete(home, true);
        }

        /// <summary>A new user's settings: File > New logs in the configuration's root user (2047, no login)</summary>
        private void NewConfiguration()
        {
            // This must be set before FirstRun.Settings, so the settings file is placed under home
            // rather than in the real configuration directory.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            FirstRun.Settings();
            // The adapter factory and the plug-in are registered before NewProject, which builds
            // the project from what is registered.
            ApplicationManager.Instance.RegisterNetworkAdapter(new global::S1Adapter.AdapterFactory());
            global::Telvanor.Tests.GarmeNex.GarmeNexPlugin.Load();
            var model = new DataModel();
            var controller = new DataController(model);
            ApplicationManager.Instance.RegisterDataManager(model, controller);
            controller.NewProject(BuilderTypeEnum.ArchiveBshs, ApplicationType.Configurator);
        }

        [Fact]
        public void APreferenceOfTheConfigurationsRootUserIsReadBackAfterARestart()
        {
            // the preference form saves under the root user that File > New logs in
            NewConfiguration();
            // This is read after NewConfiguration, so it is the root user that File > New logged
            // in, not the one saved in the field.
            IApplicationUser root = Settings.Instance.CurrentUser;
            Settings.Instance.SetUserParameter("LeftGripPanelShow", true);
            // Without the save, Restart would have no file to read and the value would be lost.
            Settings.Instance.SaveToFile();

            // The default is false, so a value that was not read back fails the assertion.
            Assert.True(Restart(root).GetBoolParameter("LeftGripPanelShow", false));
        }

        /// <summary>The next start: fresh settings, the same user logged in again</summary>
        private static Settings Restart(IApplicationUser user)
        {
            // The constructor is non-public. A fresh instance is used instead of
            // Settings.Instance, which still holds the value in memory and would prove nothing
            // about the file.
            var restarted = (Settings)Activator.CreateInstance(typeof(Settings), true);
            // The user is set before LoadFromFile because user parameters are kept per user.
            restarted.CurrentUser = user;
            restarted.LoadFromFile();
            return restarted;
        }

        [Fact]
        public void OkOfTheProgramPreferencesSavesANewUsersSettingsWithNoLanguageChosen()
        {
            NewConfiguration();
            // FormManager needs a DockPanel on a host form, and it must be initialized before the
            // preference form is shown.
            using (var host = new ConfigurationTabsTests.HostForm())
            using (var preferences = new PreferenceForm())
            {
                var panel = new DockPanel();
                host.Controls.Add(panel);
                FormManager.Instance.Initialize(panel, host);
                preferences.Show();
                // The language is taken before OK, so the assertion shows that OK with no language
                // chosen leaves it as it was.
                string language = LocString.KeyToString("Main.Args.Language");

                // Сервис > Настройки программы... > OK, the Язык list showing no language
                ((Button)preferences.Controls.Find("ok_button", true).Single()).PerformClick();

                Assert.False(preferences.Visible);
                Assert.Equal(language, LocString.KeyToString("Main.Args.Language"));
                // This is read through a restarted instance, which shows that OK wrote the file
                // and did not only change memory.
                Assert.Equal("1", Restart(Settings.Instance.CurrentUser).GetParameter("TrafficUpdateInterval"));
            }
        }
    }
}
