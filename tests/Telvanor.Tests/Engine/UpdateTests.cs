using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Engine.Update;
using Engine.Utils.Compression;
using Xunit;

namespace Telvanor.Tests.Engine
{
    /// <summary>
    /// The update check against the update server's stand-in (stubs/UpdateServer/serve.py), started on a free port.
    /// </summary>
    public class UpdateTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "telvanor-updates-" + Guid.NewGuid());

        private Process server;

        public void Dispose()
        {
            // Kill throws on a process that has already exited, hence the HasExited check.
            if (server != null && !server.HasExited)
                server.Kill();
            Directory.Delete(folder, true);
        }

        /// <summary>Starts the stand-in and returns the index URL (what the setting "Firmware.url" holds)</summary>
        private string StartServer()
        {
            Directory.CreateDirectory(Path.Combine(folder, "www"));
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The script path is four folders up from the test assembly's output folder.
            string script = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(UpdateTests).Assembly.Location),
                "..", "..", "..", "..", "stubs", "UpdateServer", "serve.py"));
            server = Process.Start(new ProcessStartInfo("python3",
                string.Format("\"{0}\" --port {1} --root \"{2}\"", script, port, Path.Combine(folder, "www")))
                { UseShellExecute = false, RedirectStandardOutput = true });
            server.StandardOutput.ReadLine();
            return string.Format("http://127.0.0.1:{0}/index.xml", port);
        }

        [Fact]
        public void TheCheckFindsTheNewerFirmwareTheServerHolds()
        {
            string url = StartServer();
            string local = Path.Combine(folder, "FIRMS.015");
            using (var zip = new ZipArchive(File.Create(local), ZipArchiveMode.Create))
            {
                ZipArchiveEntry entry = zip.CreateEntry("Mshs4.hex");
                // A fixed past write time, so the result does not depend on when the test runs.
                entry.LastWriteTime = new DateTimeOffset(2020, 1, 1, 0, 0, 0, TimeSpan.Zero);
                using (var writer = new StreamWriter(entry.Open()))
                    writer.Write(":020000809603E5\n:00000001FF\n");
            }
            ZipStorer bundle;
            Stream stream;
            // Load hands back the open stream; it stays open until CheckUpdate has finished with
            // the bundle.
            Assert.True(FirmwareCreator.Load(local, out bundle, out stream));
            var downloader = new Downloader(url, "Telvanor.Firmware");

            string description;
            // The downloader is passed by ref and the check may replace it, so Size and GetFile
            // below are read from the one it hands back.
            Assert.True(FirmwareCreator.CheckUpdate(bundle, ref downloader, out description));
            stream.Close();

            Assert.Equal("Mshs4.hex", description);
            // The downloaded bytes match the size the index gives.
            Assert.Equal(downloader.Size, downloader.GetFile().Length);
        }
    

        [Fact]
        public void ABundleWhoseMD5DoesNotMatchIsNotSaved()
        {
            var downloader = new Downloader(StartServer(), "Telvanor.Firmware");
            // The description, with its MD5, is fetched before the served file is changed.
            Assert.True(downloader.GetInfo());
            // the bundle changes on the server after its description was written
            string served = Path.Combine(folder, "www", "FIRMS.015");
            byte[] bundle = File.ReadAllBytes(served);
            // XOR with 0xff flips all eight bits of one byte, so the length stays the same and
            // only the MD5 disagrees.
            bundle[bundle.Length - 30] ^= 0xff;
            File.WriteAllBytes(served, bundle);
            string saved = Path.Combine(folder, "FIRMS.015");
            // the save dialog's filter is the Configurator's locale string
            string bin = Path.GetDirectoryName(typeof(UpdateTests).Assembly.Location);
            // Copied in as Configurator.xml and localization reloaded under that name; without it
            // the dialog has no filter string.
            File.Copy(Path.Combine(bin, "..", "..", "..", "..", "Config", "bin", "Debug", "Content", "Locale", "RU.xml"),
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "Locale", "Configurator.xml"), true);
            global::Localization.LocalizeStringFactory.Instance.ReinitLocalization("Configurator", new global::Localization.LocalizationFileLoader());

            // the user names the file in the save dialog (Mono's dialog form keeps its dialog as "owner")
            var answer = new Timer { Interval = 200 };
            answer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    // The field is read through reflection; forms without it give null and are
                    // skipped.
                    var dialog = form.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) as FileDialog;
                    if (dialog == null)
                        continue;
                    // Stopped before filling in the dialog, so a later tick cannot fill it in a
                    // second time.
                    answer.Stop();
                    ((Control)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).Text = saved;
                    ((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).PerformClick();
                    return;
                }
            };
            answer.Start();
            // Mono's dialog opens in the folder it last used, else the Desktop; a missing one gets a modal error box
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));

            // The MD5 mismatch makes the download fail even though the user chose a file, and
            // nothing is written to that file.
            Assert.False(downloader.DownloadFile());
            answer.Dispose();
            Assert.False(File.Exists(saved));
        }
    }
}
