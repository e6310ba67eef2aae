using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Core.Commands.Params
{
	/// <summary>
	/// Listed as a known type on BaseParams, so it can be sent where BaseParams is expected.
	/// </summary>
	[DataContract]
	public class AddParams : BaseParams
	{
		/// <summary>
		/// Ключ для добавления информации
		/// </summary>
		private string infoKey;

		/// <summary>
		/// Количество комманд для выполнения
		/// </summary>
		private int count;

		/// <summary>
		/// Параметры добавления count узлов с информацией по ключу infoKey
		/// </summary>
		public AddParams(string infoKey, int count)
		{
			// Both values are stored without checks, so a null key or a zero or negative count is
			// kept as given.
			this.infoKey = infoKey;
			this.count = count;
		}

		/// <summary>
		/// Ключ для добавления информации
		/// </summary>
		[DataMember]
		public string InfoKey
		{
			get { return infoKey; }
			set { infoKey = value; }
		}

		/// <summary>
		/// Количество комманд для выполнения
		/// </summary>
		[DataMember]
		public int Count
		{
			get { return count; }
			set { count = value; }
		}
	}
}
