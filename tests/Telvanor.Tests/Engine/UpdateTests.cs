using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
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
            if (server != null && !server.HasExited)
                server.Kill();
            Directory.Delete(folder, true);
        }

        /// <summary>Starts the stand-in and returns the index URL, as the setting "Firmware.url" holds it</summary>
        private string StartServer()
        {
            Directory.CreateDirectory(Path.Combine(folder, "www"));
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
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
            Telvanor.Configuration.Configuration.Instance.SetParameter("Firmware.url", StartServer());
            string local = Path.Combine(folder, "FIRMS.015");
            using (var zip = new ZipArchive(File.Create(local), ZipArchiveMode.Create))
            {
                ZipArchiveEntry entry = zip.CreateEntry("Mshs4.hex");
                entry.LastWriteTime = new DateTimeOffset(2020, 1, 1, 0, 0, 0, TimeSpan.Zero);
                using (var writer = new StreamWriter(entry.Open()))
                    writer.Write(":020000809603E5\n:00000001FF\n");
            }
            ZipStorer bundle;
            Stream stream;
            Assert.True(FirmwareCreator.Load(local, out bundle, out stream));
            var downloader = new Downloader(Telvanor.Configuration.Configuration.Instance.GetParameter("Firmware.url"), "Telvanor.Firmware");

            string description;
            Assert.True(FirmwareCreator.CheckUpdate(bundle, ref downloader, out description));
            stream.Close();

            Assert.Equal("Mshs4.hex", description);
            Assert.Equal(downloader.Size, downloader.GetFile().Length);
        }
    }
}
