using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Core.Commands.Params
{
	[DataContract]
	public class ManagmentParams : BaseParams
	{
		/// <summary>
		/// Guid пользователя
		/// </summary>
		private Guid userGuid;

		/// <summary>
		/// Параметры команды управления от имени пользователя userGuid
		/// </summary>
		public ManagmentParams(Guid userGuid)
		{
			// Guid.Empty is accepted and stored like any other user Guid.
			this.userGuid = userGuid;
		}

		/// <summary>
		/// Guid пользователя
		/// </summary>
		[DataMember]
		public Guid UserGuid
		{
			get { return userGuid; }
			set { userGuid = value; }
		}
	}
}
