/*
 * Serializable wrapper for a command description array; the private readonly field is the data
 * member, and the property only reads it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Core.Commands
{
	[DataContract]
	public class CollectionHolder
	{
		#region Public Constructors

		/// <summary>
		/// Keeps the caller's array reference without copying.
		/// </summary>
		public CollectionHolder(CommandDescription[] commands)
		{
			this._commands = commands;
		}

		#endregion

		#region Public Properties

		public CommandDescription[] Commands
		{
			get { return this._commands; }
		}

		#endregion

		#region Private Fields

		[DataMember]
		private readonly CommandDescription[] _commands;

		#endregion
	}
}
