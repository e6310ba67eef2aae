/*
 * Command parameters carrying one IAddres; the constructor keeps the given reference as is, and
 * the serialized property lets it be replaced.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Core.Commands.Params
{
	[DataContract]
	public class AddressParams : BaseParams
	{
		/// <summary>
		/// Адрес
		/// </summary>
		private IAddres address;

		public AddressParams(IAddres address)
		{
			this.address = address;
		}

		/// <summary>
		/// Адрес
		/// </summary>
		[DataMember]
		public IAddres Address
		{
			get { return address; }
			set { address = value; }
		}
	}
}
