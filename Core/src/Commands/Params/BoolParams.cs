using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Core.Commands.Params
{
	/// <summary>
	/// Listed as a known type on BaseParams; the flag is serialized only through the DataMember
	/// property Value.
	/// </summary>
	[DataContract]
	public class BoolParams : BaseParams
	{
		/// <summary>
		/// Значение
		/// </summary>
		private bool boolValue;

		/// <summary>
		/// Параметры со значением value
		/// </summary>
		public BoolParams(bool value)
		{
			this.boolValue = value;
		}

		/// <summary>
		/// Значение
		/// </summary>
		[DataMember]
		public bool Value
		{
			get { return boolValue; }
			set { boolValue = value; }
		}
	}
}
