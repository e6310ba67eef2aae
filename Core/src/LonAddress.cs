/*
 * Builds an address from a domain, subnet and node, optionally with a key that is handed to
 * SetCryptoKey. Byte-array constructors copy the whole domain array into domenID and use its first
 * byte as the short domain. Integer constructors create a six-byte domenID that holds only that
 * byte, with a domain length of 1.
 */
namespace Core
{
	public class LonAddress : IAddres
	{
		public LonAddress(byte[] domain, int lenght, int subnet, int node)
		{
			System.Array.Copy(domain, domenID, domain.Length);
			shortDomenAddres = domain[0];
			domenLenght = lenght;
			// In an unchecked context the cast keeps the low 8 bits, so a subnet of 300 is stored
			// as 44; node is cast the same way.
			segmentAddres = (byte) subnet;
			nodeAddres = (byte) node;
		}

		public LonAddress(byte[] domain, int lenght, int subnet, int node, byte[] key)
		{
			System.Array.Copy(domain, domenID, domain.Length);
			shortDomenAddres = domain[0];
			domenLenght = lenght;
			segmentAddres = (byte) subnet;
			nodeAddres = (byte) node;
			SetCryptoKey(key);
		}

		public LonAddress(int domain, int subnet, int node)
		{
			shortDomenAddres = (byte)domain;
			segmentAddres = (byte) subnet;
			nodeAddres = (byte) node;
			domenID = new byte[6];
			domenID[0] = shortDomenAddres;
			domenLenght = 1;
		}

		public LonAddress(byte domain, int subnet, int node, byte[] key)
		{
			shortDomenAddres = domain;
			segmentAddres = (byte) subnet;
			nodeAddres = (byte) node;
			domenID = new byte[6];
			domenID[0] = shortDomenAddres;
			domenLenght = 1;
			SetCryptoKey(key);
		}

		public override string Type()
		{
			return "LonAddress";
		}
	}
}
