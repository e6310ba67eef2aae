/*
 * Serializable description of one command: id, type names, display name, command kind, view mode,
 * order, names of the enabler and checker methods, shortcut keys and run location.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Core.Commands
{
	[DataContract]
	public class CommandDescription
	{
		#region Public Properties

		[DataMember]
		public Guid Id { get; set; }

		[DataMember]
		public string InfoType { get; set; }

		[DataMember]
		public string CommandType { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public CommandType Type { get; set; }

		[DataMember]
		public int ViewMode { get; set; }

		[DataMember]
		public int Order { get; set; }

		[DataMember]
		public string EnablerMethod { get; set; }

		[DataMember]
		public string CheckerMethod { get; set; }

		/// <summary>
		/// A Windows Forms Keys value, which can combine a key with modifier flags.
		/// </summary>
		[DataMember]
		public Keys ShortcutKeys { get; set; }

		[DataMember]
		public RunType RunType { get; set; }

		#endregion
	}
}
