/*
 * Indexed IAddres slots with a current count and a maximum count, per-index found addresses and
 * raw byte data, setters for the current index or number, and one key byte array.
 */
using System.Xml.Serialization;

namespace Core
{
	public interface IMultipleAddress
	{
		int GetCount();
		int GetMaxCount();
		IAddres GetAddres(int index);
		void SetAddreses(int index, IAddres addres);
		void SetCurrentAddresesIndex(int index);
		void SetCurrentAddresesNumber(int index);
		void SetFoundAddres(int index, IAddres addres);
		IAddres GetFoundAddres(int index);
		void SetRawData(int index, byte[] data);
		byte[] GetRawData(int index);
		void SetKey(byte[] data);
		byte[] GetKey();
	}
}
