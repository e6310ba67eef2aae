using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Localization;
using Localization.Attributes;
using Telvanor.Tests.GarmeNex;
using Xunit;

namespace Telvanor.Tests.Localization
{
    public class LocalizationTests
    {
        /// <summary>
        /// The key and text go into the XML unescaped, so they must not contain markup characters.
        /// </summary>
        private static void WriteLocale(string dir, string name, string key, string text)
        {
            File.WriteAllText(Path.Combine(dir, name + ".xml"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><Locale><LocString Key=\"" + key + "\">" + text + "</LocString></Locale>");
        }

        /// <summary>
        /// The locale files are rewritten before every test in the folder FirstRun creates, so each
        /// test reads the same content.
        /// </summary>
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
            // A key with no entry reads back as the key itself.
            Assert.Equal("idMissing", LocString.KeyToString("idMissing"));

            string changedTo = null;
            LocalizeStringFactory.Instance.LocalizationChanged += (s, e) => changedTo = e.NewLocalization;
            LocalizeStringFactory.Instance.SetCurrentLocale("EN-en");
            // The event reports the name of the newly set locale.
            Assert.Equal("EN-en", changedTo);
            Assert.Equal("Hello", LocString.KeyToString("idHello"));
        }

        [Fact]
        public void NoCategoryOfAPanelReadsAsTheLabelOfOneOfItsRows()
        {
            // Mono's property grid files such a category under the row, where it is never drawn
            string bin = Path.GetDirectoryName(typeof(LocalizationTests).Assembly.Location);
            // The shipped RU.xml is reached four folders up from the build output, so this depends
            // on the output path's depth. GroupBy keeps the first of any duplicate keys, which
            // ToDictionary alone would reject with an exception.
            var texts = XDocument.Load(Path.Combine(bin, "..", "..", "..", "..", "Config", "Content", "Locale", "RU.xml")).Root.Elements()
                .GroupBy(e => (string)e.Attribute("Key")).ToDictionary(g => g.Key, g => g.First().Value);
            // An unknown key maps to itself, as LocString.KeyToString does.
            Func<string, string> text = key => texts.ContainsKey(key) ? texts[key] : key;
            foreach (Type info in Assembly.LoadFrom(Path.Combine(GarmeNexPlugin.Folder, "GarmeNex.dll")).GetTypes()
                .Where(t => !t.IsAbstract && typeof(global::Core.BaseCustomInfo).IsAssignableFrom(t)))
            {
                // Only browsable properties become rows in the property grid.
                var rows = TypeDescriptor.GetProperties(info).Cast<PropertyDescriptor>().Where(p => p.IsBrowsable).ToList();
                var labels = rows.SelectMany(p => p.Attributes.OfType<DisplayNameLocAttribute>()).Select(a => text(a.Key));
                var categories = rows.SelectMany(p => p.Attributes.OfType<CategoryLocAttribute>()).Select(a => text(a.Key));
                // Each clash is listed with its type's name, so a failure shows which info and
                // which text collide.
                Assert.Empty(categories.Intersect(labels).Select(c => info.FullName + ": " + c));
            }
            // the partitions editors of a relay and of a user group title their lists in words
            Assert.All(new[] { "@+Relays_InfoID119-", "@+BaseRelayID118-", "@+Relays_InfoID122-", "@+IntegralUserGroupID115-", "@+AllowPartitions" },
                key => Assert.True(texts.ContainsKey(key), key));
        }

        [Fact]
        public void MissingDefaultLocaleAndBadKeysFail()
        {
            // A key in the form "{0} {1}" has a bad format and must be rejected.
            Assert.Throws<WrongLocStringKeyFormatException>(() => LocalizeStringFactory.CheckKeyFormat("{0} {1}"));
            var ex = Assert.Throws<LocalizationException>(() =>
                LocalizeStringFactory.Instance.ReinitLocalization("XX-none", new LocalizationFileLoader()));
            // A missing default locale surfaces as a LocalizationException wrapping
            // DefaultLocalizationAbsent.
            Assert.IsType<DefaultLocalizationAbsent>(ex.InnerException);
        }
    }
}
