using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Ports
{
    /// <summary>
    /// Serial port of the S1 line, over System.IO.Ports.SerialPort (which Mono provides too).
    /// Read waits, like a read of the port's handle with a total timeout, until all the bytes
    /// asked for have come or ReadTimeout has passed, and returns how many came.
    /// A terminal that Mono's SerialPort cannot open (a pseudo-terminal) is opened as a PseudoTerminal.
    /// </summary>
    public class SerialPort
    {
        private readonly System.IO.Ports.SerialPort port;

        private readonly string portName;

        /// <summary>
        /// Non-null only while a pseudo-terminal is open. Every member checks it before using port.
        /// </summary>
        private PseudoTerminal terminal;

        /// <summary>
        /// Kept here rather than on port, because Read sets port.ReadTimeout itself on every pass.
        /// </summary>
        private int readTimeout = System.IO.Ports.SerialPort.InfiniteTimeout;

        /// <summary>
        /// Port by name (COM3, /dev/ttyS0, ...) with its line settings
        /// </summary>
        public SerialPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            this.portName = portName;
            port = new System.IO.Ports.SerialPort(portName, baudRate, (System.IO.Ports.Parity)parity, dataBits,
                                                  (System.IO.Ports.StopBits)stopBits);
        }

        #region Properties

        /// <summary>
        /// Names of the serial ports of this computer
        /// </summary>
        public static string[] GetPortNames()
        {
            return System.IO.Ports.SerialPort.GetPortNames();
        }

        /// <summary>
        /// Total time, in ms, a Read waits for all its bytes
        /// </summary>
        public int ReadTimeout
        {
            get { return readTimeout; }
            set { readTimeout = value; }
        }

        /// <summary>
        /// Time, in ms, a Write may take
        /// </summary>
        public int WriteTimeout
        {
            get { return port.WriteTimeout; }
            set { port.WriteTimeout = value; }
        }

        public bool IsOpen
        {
            get { return terminal != null || port.IsOpen; }
        }

        /// <summary>
        /// Handle of the open port (the file descriptor under Mono), IntPtr.Zero when closed
        /// </summary>
        public IntPtr HPort
        {
            get
            {
                if (terminal != null)
                    return terminal.Handle;
                if (!port.IsOpen)
                    return IntPtr.Zero;

                object stream = port.BaseStream;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

                // Private fields of the runtime's stream type: either an int descriptor named fd
                // or a SafeHandle named _handle.
                FieldInfo fd = stream.GetType().GetField("fd", flags);
                if (fd != null && fd.FieldType == typeof(int))
                    return new IntPtr((int)fd.GetValue(stream));

                FieldInfo handle = stream.GetType().GetField("_handle", flags);
                SafeHandle safeHandle = handle != null ? handle.GetValue(stream) as SafeHandle : null;
                if (safeHandle != null)
                    return safeHandle.DangerousGetHandle();

                // -1 means open but the handle could not be reached, as distinct from IntPtr.Zero
                // for closed.
                return new IntPtr(-1);
            }
        }

        #endregion

        public void Open()
        {
            // Pseudo-terminals are only tried on Unix. Elsewhere System.IO.Ports always opens the
            // port.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                terminal = PseudoTerminal.OpenIfPseudo(portName);
            // Also null when the path cannot be opened, so port.Open reports that error.
            if (terminal == null)
                port.Open();
        }

        public void Close()
        {
            if (terminal != null)
            {
                terminal.Close();
                terminal = null;
            }
            if (port.IsOpen)
                port.Close();
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            if (terminal != null)
                terminal.Write(buffer, offset, count);
            else
                port.Write(buffer, offset, count);
        }

        /// <summary>
        /// Reads up to count bytes into buffer at offset, waiting at most ReadTimeout ms in all
        /// </summary>
        /// <returns>The number of bytes read, 0 when none came in time</returns>
        public int Read(byte[] buffer, int offset, int count)
        {
            if (terminal != null)
                return terminal.Read(buffer, offset, count, readTimeout);

            int total = 0;
            DateTime deadline = readTimeout < 0 ? DateTime.MaxValue : DateTime.Now.AddMilliseconds(readTimeout);

            while (total < count)
            {
                // Each pass waits only for what is left of the total. With ReadTimeout 500 and 3
                // bytes after 200 ms, the next read waits 300 ms.
                int remain = readTimeout < 0
                    ? System.IO.Ports.SerialPort.InfiniteTimeout
                    : (int)(deadline - DateTime.Now).TotalMilliseconds;
                if (readTimeout >= 0 && remain <= 0)
                    break;

                port.ReadTimeout = remain;
                try
                {
                    // port.Read returns as soon as any bytes have come, possibly fewer than asked
                    // for, hence the loop.
                    total += port.Read(buffer, offset + total, count - total);
                }
                catch (TimeoutException)
                {
                    // A timeout ends the call with the partial count instead of throwing.
                    break;
                }
            }
            return total;
        }

        /// <summary>
        /// Drops what is waiting in the receive and transmit buffers
        /// </summary>
        public void Purge()
        {
            if (terminal != null)
            {
                terminal.Purge();
                return;
            }
            port.DiscardInBuffer();
            port.DiscardOutBuffer();
        }
    }
}
