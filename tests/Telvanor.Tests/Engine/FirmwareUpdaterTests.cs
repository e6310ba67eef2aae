using System;
using System.IO;
using System.IO.Compression;
using Engine.Update;
using Xunit;

namespace Telvanor.Tests.Engine
{
    public class FirmwareUpdaterTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "telvanor-firms-" + Guid.NewGuid());

        public void Dispose()
        {
            // The setting is part of the shared configuration; it is cleared so other tests do not
            // see a bundle that is about to be deleted.
            Telvanor.Configuration.Configuration.Instance.SetParameter("firwares", string.Empty);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TheFirmwareBundleGivesTheNewVersionOfEachDeviceType()
        {
            Directory.CreateDirectory(folder);
            string bundle = Path.Combine(folder, "FIRMS.015");
            using (var zip = new ZipArchive(File.Create(bundle), ZipArchiveMode.Create))
            {
                // МШС4: type 22, subtype 4 (0x96), version 3, in the 0x80 record
                using (var writer = new StreamWriter(zip.CreateEntry("Mshs4.hex").Open()))
                    writer.Write(":10000000000102030405060708090A0B0C0D0E0F78\n:020000809603E5\n:00000001FF\n");
                // a device whose type byte (0x37: type 23, subtype 1) and version 5 sit at 0x0804 and 0x0806
                using (var writer = new StreamWriter(zip.CreateEntry("Pul.hex").Open()))
                    writer.Write(":08080000000000003700050000\n:00000001FF\n");
                // A non-hex entry in the bundle must not disturb the lookup.
                zip.CreateEntry("readme.txt");
            }
            Telvanor.Configuration.Configuration.Instance.SetParameter("firwares", bundle);

            var updater = new FirmwareUpdater();
            int newVersion;

            Assert.Equal(bundle, updater.GetFirmwareFileName());
            // Installed version 1 against bundled 3 gives an update; installed 3 does not, because
            // only a newer version counts.
            Assert.True(updater.UpdateAvailable(1, 22, 4, out newVersion));
            Assert.Equal(3, newVersion);
            Assert.False(updater.UpdateAvailable(3, 22, 4, out newVersion));
            Assert.True(updater.UpdateAvailable(4, 23, 1, out newVersion));
            Assert.Equal(5, newVersion);
            // The bundle holds nothing for subtype 5 of type 22, so even version 0 gets no update.
            Assert.False(updater.UpdateAvailable(0, 22, 5, out newVersion));
        }

        [Fact]
        public void ANewerBundleSavedOverTheOldOneGivesItsNewVersion()
        {
            Directory.CreateDirectory(folder);
            string bundle = Path.Combine(folder, "FIRMS.015");
            using (var zip = new ZipArchive(File.Create(bundle), ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("Mshs4.hex").Open()))
                writer.Write(":020000809603E5\n:00000001FF\n");
            Telvanor.Configuration.Configuration.Instance.SetParameter("firwares", bundle);
            var updater = new FirmwareUpdater();
            int newVersion;
            Assert.True(updater.UpdateAvailable(1, 22, 4, out newVersion));
            Assert.Equal(3, newVersion);

            // a newer bundle (МШС4 version 4) is copied over the old one while the program runs
            using (var zip = new ZipArchive(new FileStream(bundle, FileMode.Create, FileAccess.Write, FileShare.ReadWrite), ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("Mshs4.hex").Open()))
                writer.Write(":020000809604E4\n:00000001FF\n");
            // Polls for up to 100 × 100 ms = 10 s for the updater to notice the new file, and
            // stops as soon as it reports a version other than 3.
            for (int i = 0; i < 100 && !(updater.UpdateAvailable(1, 22, 4, out newVersion) && newVersion != 3); i++)
                System.Threading.Thread.Sleep(100);
            // If the wait ran out, newVersion is still 3 and this fails.
            Assert.Equal(4, newVersion);
        }
    }
}
