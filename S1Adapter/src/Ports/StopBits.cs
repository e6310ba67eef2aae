namespace Ports
{
    /// <summary>
    /// Number of stop bits of a serial port (the values of System.IO.Ports.StopBits)
    /// </summary>
    public enum StopBits
    {
        /// <summary>
        /// Values equal those of System.IO.Ports.StopBits, since SerialPort casts between them.
        /// </summary>
        None = 0,
        One = 1,
        Two = 2,
        OnePointFive = 3
    }
}
