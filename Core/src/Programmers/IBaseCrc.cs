/*
 * Computes a uint CRC from a byte array in one call.
 */
namespace Core.Programmers
{
    public interface IBaseCrc
    {
        uint ProcessAndGetCRC(byte[] array);
    }
}
