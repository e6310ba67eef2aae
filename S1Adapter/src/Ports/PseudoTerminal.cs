using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Ports
{
    /// <summary>
    /// A terminal opened through libc (Linux), for the ports that Mono's System.IO.Ports cannot open:
    /// a pseudo-terminal, such as the end of a socat pair that a device stand-in answers on. Mono's
    /// SerialPort always sets DTR/RTS (TIOCMGET), which a pseudo-terminal refuses with ENOTTY. The line
    /// is put in raw mode; a pseudo-terminal has no baud rate or modem lines.
    /// </summary>
    internal sealed class PseudoTerminal
    {
        /// <summary>
        /// Linux values of the libc flags, errno codes and ioctl request used below.
        /// </summary>
        private const int O_RDWR = 2;
        private const int O_NOCTTY = 0x100;
        private const int TCSANOW = 0;
        private const int TCIOFLUSH = 2;
        /// <summary>
        /// Reading the modem lines succeeds on a serial port and fails on a pseudo-terminal, which
        /// is how OpenIfPseudo tells them apart.
        /// </summary>
        private const uint TIOCMGET = 0x5415;
        private const short POLLIN = 1;
        private const int EINTR = 4;
        private const int EAGAIN = 11;

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int open(string path, int flags);

        [DllImport("libc", SetLastError = true)]
        private static extern int close(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr read(int fd, byte[] buf, IntPtr count);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr write(int fd, byte[] buf, IntPtr count);

        [DllImport("libc", SetLastError = true)]
        private static extern int poll([In, Out] PollFd[] fds, uint nfds, int timeout);

        [DllImport("libc")]
        private static extern int isatty(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int ioctl(int fd, uint request, out int arg);

        [DllImport("libc")]
        private static extern int tcgetattr(int fd, byte[] termios);

        [DllImport("libc")]
        private static extern void cfmakeraw(byte[] termios);

        [DllImport("libc")]
        private static extern int tcsetattr(int fd, int action, byte[] termios);

        [DllImport("libc")]
        private static extern int tcflush(int fd, int queue);

        private int fd;

        private PseudoTerminal(int fd)
        {
            this.fd = fd;
        }

        /// <summary>
        /// Opens the path if it is a terminal without modem lines (a pseudo-terminal) and sets it to
        /// raw mode; returns null for anything else (a serial port, a missing or unreadable path)
        /// </summary>
        public static PseudoTerminal OpenIfPseudo(string path)
        {
            // O_NOCTTY keeps the terminal from becoming the controlling terminal of the process.
            int fd = open(path, O_RDWR | O_NOCTTY);
            if (fd < 0)
                return null;
            int lines;
            // Not a terminal, or a terminal with modem lines: it is closed again and left to
            // System.IO.Ports.
            if (isatty(fd) != 1 || ioctl(fd, TIOCMGET, out lines) == 0)
            {
                close(fd);
                return null;
            }

            // struct termios is filled and changed by libc only, so its layout does not matter here
            byte[] termios = new byte[256];
            // If the attributes cannot be read, the terminal keeps whatever mode it already had.
            if (tcgetattr(fd, termios) == 0)
            {
                cfmakeraw(termios);
                tcsetattr(fd, TCSANOW, termios);
            }
            return new PseudoTerminal(fd);
        }

        public IntPtr Handle
        {
            get { return new IntPtr(fd); }
        }

        public void Close()
        {
            if (fd >= 0)
                close(fd);
            // Set to -1 so a second Close does not close a descriptor number that was reused
            // since.
            fd = -1;
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            // write is handed the start of an array, so the bytes from offset are copied to index
            // 0 first.
            byte[] chunk = new byte[count];
            Array.Copy(buffer, offset, chunk, 0, count);
            int done = 0;
            while (done < count)
            {
                // After a partial write the unwritten tail moves to the front: with count 10 and 4
                // written, bytes 4 to 9 are copied and 6 are written.
                if (done > 0)
                    Array.Copy(buffer, offset + done, chunk, 0, count - done);
                long n = write(fd, chunk, new IntPtr(count - done)).ToInt64();
                if (n < 0)
                {
                    int errno = Marshal.GetLastWin32Error();
                    if (errno == EINTR || errno == EAGAIN)
                        continue;
                    throw new IOException(string.Format("write failed (errno {0})", errno));
                }
                done += (int)n;
            }
        }

        /// <summary>
        /// Reads up to count bytes, waiting at most timeout ms in all (a negative timeout waits for ever)
        /// </summary>
        /// <returns>The number of bytes read</returns>
        public int Read(byte[] buffer, int offset, int count, int timeout)
        {
            int total = 0;
            // One deadline for the whole call, not one per read.
            DateTime deadline = timeout < 0 ? DateTime.MaxValue : DateTime.Now.AddMilliseconds(timeout);
            byte[] chunk = new byte[count];
            PollFd[] fds = { new PollFd { fd = fd, events = POLLIN } };

            while (total < count)
            {
                // Clamped at 0 so poll never gets a negative value, which would block. With
                // timeout 500 and 320 ms gone, poll waits 180.
                int remain = timeout < 0 ? -1 : (int)Math.Max(0, (deadline - DateTime.Now).TotalMilliseconds);
                fds[0].revents = 0;
                int ready = poll(fds, 1, remain);
                if (ready < 0 && Marshal.GetLastWin32Error() == EINTR)
                    continue;
                // 0 means the time ran out and a negative value another poll error. Either way the
                // count so far is returned without an exception.
                if (ready <= 0)
                    break;

                long n = read(fd, chunk, new IntPtr(count - total)).ToInt64();
                if (n < 0)
                {
                    int errno = Marshal.GetLastWin32Error();
                    if (errno == EINTR || errno == EAGAIN)
                        continue;
                    throw new IOException(string.Format("read failed (errno {0})", errno));
                }
                // A read of 0 bytes ends the call with what came so far.
                if (n == 0)
                    break;
                Array.Copy(chunk, 0, buffer, offset + total, (int)n);
                total += (int)n;
            }
            return total;
        }

        /// <summary>
        /// Drops what is waiting in the receive and transmit queues
        /// </summary>
        public void Purge()
        {
            tcflush(fd, TCIOFLUSH);
        }
    }
}
