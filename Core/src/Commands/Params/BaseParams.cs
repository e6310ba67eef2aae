using System.Runtime.Serialization;

namespace Core.Commands.Params
{
	/// <summary>
	/// Параметры команды (без параметров).
	/// </summary>
	[DataContract]
	[KnownType(typeof(AddParams))]
	[KnownType(typeof(AddressParams))]
	[KnownType(typeof(BoolParams))]
	[KnownType(typeof(DataMapParams))]
	[KnownType(typeof(IntParams))]
	[KnownType(typeof(ManagmentParams))]
	public class BaseParams
	{
	}
}
