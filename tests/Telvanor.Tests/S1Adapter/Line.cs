using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Telvanor.Tests.S1Adapter
{
    /// <summary>
    /// A process that makes a pseudo-terminal pair (socat, or the МШС4 stand-in that runs socat)
    /// and the names of its ends; disposing ends it with SIGTERM so that it removes its links.
    /// </summary>
    internal sealed class Line : IDisposable
    {
        [DllImport("libc")]
        private static extern int kill(int pid, int signal);

        private readonly Process process;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "s1-" + Guid.NewGuid().ToString("N"));

        public readonly string Port;
        public readonly string Peer;

        private Line(string port, string file, string arguments)
        {
            Directory.CreateDirectory(dir);
            Port = port ?? Path.Combine(dir, "port");
            Peer = Path.Combine(dir, "peer");
            // Standard input is redirected so Type can write to it.
            process = Process.Start(new ProcessStartInfo(file, string.Format(arguments, Port, Peer))
            {
                UseShellExecute = false,
                RedirectStandardInput = true
            });
            // Polls up to 100 times at 50 ms, about 5 s in all. With a given port (Device), only
            // Port is awaited and Peer is not.
            for (int i = 0; i < 100 && !(File.Exists(Port) && (port != null || File.Exists(Peer))); i++)
                Thread.Sleep(50);
            if (!File.Exists(Port))
                throw new IOException(file + " made no " + Port);
        }

        /// <summary>The stand-in at node 1 (with the given options), on a port name that Mono's port list shows.</summary>
        public static Line Device(string options = "")
        {
            string dir = Path.GetDirectoryName(typeof(Line).Assembly.Location);
            // Walks up parent directories from the test assembly until one holds the stub script.
            while (!File.Exists(Path.Combine(dir, "stubs", "Mshs4Device", "mshs4_device.py")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            string script = Path.Combine(dir, "stubs", "Mshs4Device", "mshs4_device.py");
            // The pid modulo 1000 gives names from /dev/ttyS4000 to /dev/ttyS4999, so concurrent
            // test processes with different pids usually get different ports.
            return new Line("/dev/ttyS" + (4000 + Process.GetCurrentProcess().Id % 1000), "python3",
                            "\"" + script + "\" --link {0} " + options);
        }

        /// <summary>A bare pair: the adapter opens Port, the test answers on Peer.</summary>
        public static Line Pair()
        {
            return new Line(null, "socat", "pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}");
        }

        /// <summary>A line typed on the stand-in's standard input (as `alarm 1`).</summary>
        public void Type(string line)
        {
            process.StandardInput.WriteLine(line);
            process.StandardInput.Flush();
        }

        public void Dispose()
        {
            // Signal 15 is SIGTERM, which lets the process remove its links; Process.Kill would
            // send SIGKILL on Unix.
            kill(process.Id, 15);
            process.WaitForExit(5000);
            process.Dispose();
            Directory.Delete(dir, true);
        }
    }
}
