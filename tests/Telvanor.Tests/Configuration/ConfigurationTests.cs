/*
 * Checks that settings survive a round trip through the settings file. Each test points
 * XDG_CONFIG_HOME at its own temp directory, writes values through one Settings object, and reads
 * them with a second one built through the non-public constructor. Module layouts are also saved
 * and reloaded under a GUID. The environment variable and the Settings.Instance singleton are
 * shared with other tests, so each finally block clears the variable and deletes the directory.
 * The last test also restores the singleton's current user.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;
using Settings = Telvanor.Configuration.Configuration;

namespace Telvanor.Tests.Configuration
{
    public class ConfigurationTests
    {
        [Fact]
        public void SettingsSavedToTheFileAreReadByAFreshInstance()
        {
            // A fresh GUID in the directory name keeps parallel or repeated runs from sharing a
            // settings file.
            string home = Path.Combine(Path.GetTempPath(), "telvanor-settings-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            try
            {
                Settings settings = Settings.Instance;
                Guid module = Guid.NewGuid();
                var layout = new XmlDocument();
                layout.LoadXml("<Layout><Panel Name=\"Tree\" Dock=\"Left\" /></Layout>");

                // The integer 7 is read back as the string "7", so parameters are kept as text.
                settings.SetParameter("BroadcastPort", 7);
                settings.SetUserParameter("TreeFilterEnabled", false);
                // Both setters and Save run before SaveToFile, so the written file holds the
                // parameters and the layout together.
                settings.Save(module, layout);
                settings.SaveToFile();
                // The default file name must fall under the redirected home, which is what lets
                // the cleanup delete it.
                Assert.StartsWith(home, settings.GetDefaultFileName());
                Assert.True(File.Exists(settings.GetDefaultFileName()));

                // Passing true lets Activator call the non-public constructor, giving a second
                // instance beside the singleton. No load call precedes the asserts, so this
                // instance reads the saved file when it is constructed.
                var fresh = (Settings)Activator.CreateInstance(typeof(Settings), true);
                Assert.Equal("7", fresh.GetParameter("BroadcastPort"));
                // The default of true is not used because the stored false wins.
                Assert.False(fresh.GetBoolParameter("TreeFilterEnabled", true));
                Assert.Equal(layout.OuterXml, fresh.Load(module).OuterXml);
                // A GUID never saved gives null rather than an empty document.
                Assert.Null(fresh.Load(Guid.NewGuid()));

                // a damaged settings file is not read: the parameters keep their values
                string damaged = Path.Combine(home, "damaged.xml");
                // The truncated XML cannot be parsed, so LoadFromFile returns false and
                // BroadcastPort keeps "7".
                File.WriteAllText(damaged, "<Root><Global>");
                Assert.False(fresh.LoadFromFile(damaged));
                Assert.Equal("7", fresh.GetParameter("BroadcastPort"));
            }
            finally
            {
                // The cleanup runs even when an assert fails, so later tests do not inherit the
                // redirected home.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
                if (Directory.Exists(home)) Directory.Delete(home, true);
            }
        }

        [Fact]
        public void ASettingWithAnAmpersandReadsBackAsSaved()
        {
            string home = Path.Combine(Path.GetTempPath(), "telvanor-settings-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            try
            {
                var settings = (Settings)Activator.CreateInstance(typeof(Settings), true);
                // The &, < and > in these values must be escaped when written as XML and unescaped
                // when read. Equality on the fresh instance proves the round trip.
                settings.SetParameter("Firmware.url", "http://127.0.0.1:18093/index.xml?product=1&lang=ru");
                settings.SetUserParameter("LastFile", "/home/me/R&D <new>.xml");
                settings.SaveToFile();

                var fresh = (Settings)Activator.CreateInstance(typeof(Settings), true);
                Assert.Equal("http://127.0.0.1:18093/index.xml?product=1&lang=ru", fresh.GetParameter("Firmware.url"));
                // A value stored with SetUserParameter is found by GetParameter, so both setters
                // feed the same lookup.
                Assert.Equal("/home/me/R&D <new>.xml", fresh.GetParameter("LastFile"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
                if (Directory.Exists(home)) Directory.Delete(home, true);
            }
        }

        [Fact]
        public void AnotherUserDoesNotGetTheModuleSettingsOfThePreviousUser()
        {
            // FirstRun.Settings() runs before the home is redirected. The current user is captured
            // so that finally can restore it on the shared singleton.
            FirstRun.Settings();
            string home = Path.Combine(Path.GetTempPath(), "telvanor-settings-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            Settings settings = Settings.Instance;
            global::Core.IApplicationUser user = settings.CurrentUser;
            try
            {
                Guid module = Guid.NewGuid();
                var layout = new XmlDocument();
                layout.LoadXml("<Layout><Panel Name=\"Tree\" Dock=\"Left\" /></Layout>");
                settings.Save(module, layout);

                // Switching to another user (id 5, read-only rights) hides the layout saved under
                // the previous user, so module settings are kept per user.
                settings.CurrentUser = new global::Telvanor.Configuration.ApplicationUser(5, "operator", new byte[0], global::Core.UserRights.ReadOnly);
                Assert.Null(settings.Load(module));
            }
            finally
            {
                settings.CurrentUser = user;
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
                if (Directory.Exists(home)) Directory.Delete(home, true);
            }
        }
    }
}
