/*
 * Command parameters holding one serialized integer, which is 0 until set, since only the implicit
 * constructor exists.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Core.Commands.Params
{
	[DataContract]
	public class IntParams : BaseParams
	{
		/// <summary>
		/// Значение
		/// </summary>
		private int intValue;

		/// <summary>
		/// Значение
		/// </summary>
		[DataMember]
		public int Value
		{
			get { return intValue; }
			set { intValue = value; }
		}
	}
}
