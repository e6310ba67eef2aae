using System;
using System.IO;
using Localization;
using Xunit;

namespace Telvanor.Tests.Localization
{
    public class LocalizationTests
    {
        private static void WriteLocale(string dir, string name, string key, string text)
        {
            File.WriteAllText(Path.Combine(dir, name + ".xml"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><Locale><LocString Key=\"" + key + "\">" + text + "</LocString></Locale>");
        }

        public LocalizationTests()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "Locale");
            Directory.CreateDirectory(dir);
            WriteLocale(dir, "RU", "idHello", "Привет");
            WriteLocale(dir, "EN-en", "idHello", "Hello");
        }

        [Fact]
        public void LocaleFilesAreReadAndSwitched()
        {

            LocalizeStringFactory.Instance.ReinitLocalization("RU", new LocalizationFileLoader());
            Assert.Equal("Привет", LocString.KeyToString("idHello"));
            Assert.Equal("idMissing", LocString.KeyToString("idMissing"));

            string changedTo = null;
            LocalizeStringFactory.Instance.LocalizationChanged += (s, e) => changedTo = e.NewLocalization;
            LocalizeStringFactory.Instance.SetCurrentLocale("EN-en");
            Assert.Equal("EN-en", changedTo);
            Assert.Equal("Hello", LocString.KeyToString("idHello"));
        }

        [Fact]
        public void MissingDefaultLocaleAndBadKeysFail()
        {
            Assert.Throws<WrongLocStringKeyFormatException>(() => LocalizeStringFactory.CheckKeyFormat("{0} {1}"));
            var ex = Assert.Throws<LocalizationException>(() =>
                LocalizeStringFactory.Instance.ReinitLocalization("XX-none", new LocalizationFileLoader()));
            Assert.IsType<DefaultLocalizationAbsent>(ex.InnerException);
        }
    }
}
