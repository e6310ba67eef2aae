/*
 * Command parameters carrying one DataMap. Only the implicit constructor exists, so the map stays
 * null until the property is set or deserialized.
 */
using System.Diagnostics.CodeAnalysis;
using Core.Programmers;
using System.Runtime.Serialization;

namespace Core.Commands.Params
{
	[DataContract]
	public class DataMapParams : BaseParams
	{
		#region private fields

		/// <summary>
		/// Табличка
		/// </summary>
		private DataMap map;

		#endregion

		#region public properties

		/// <summary>
		/// Табличка
		/// </summary>
		[DataMember]
		public DataMap DataMap
		{
			get { return map; }
			set { map = value; }
		}

		#endregion
	}
}
