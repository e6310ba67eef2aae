namespace Core.Converters.EthernetCommon
{
    /// <summary>
    /// IPv4-адрес из четырех байтов (старший - первый).
    /// </summary>
    public struct EthernetAddress
    {
        private readonly byte[] bytes;

        public EthernetAddress(byte b1, byte b2, byte b3, byte b4)
        {
            bytes = new[] { b1, b2, b3, b4 };
        }

        public static explicit operator int(EthernetAddress address)
        {
            if (address.bytes == null)
                return 0;
            return (address.bytes[0] << 24) | (address.bytes[1] << 16) | (address.bytes[2] << 8) | address.bytes[3];
        }

        public override string ToString()
        {
            return bytes == null ? "0.0.0.0" : string.Join(".", bytes);
        }
    }
}
