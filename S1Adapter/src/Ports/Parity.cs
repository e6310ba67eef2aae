namespace Ports
{
    /// <summary>
    /// Parity bit of a serial port (the values of System.IO.Ports.Parity)
    /// </summary>
    public enum Parity
    {
        /// <summary>
        /// Values equal those of System.IO.Ports.Parity, since SerialPort casts between the two.
        /// </summary>
        None = 0,
        Odd = 1,
        Even = 2,
        Mark = 3,
        Space = 4
    }
}
