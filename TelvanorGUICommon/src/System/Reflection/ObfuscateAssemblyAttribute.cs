/*
 * Declares an assembly-level attribute, allowed once per assembly and not inherited, that holds
 * two flags: a read-only one fixed by the constructor and a settable one that starts as true.
 */
namespace System.Reflection
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Runtime.ConstrainedExecution;
	using System.Runtime.Versioning;

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
	[ComVisible(true)]
	internal sealed class ObfuscateAssemblyAttribute : Attribute
	{
		public ObfuscateAssemblyAttribute(bool assemblyIsPrivate)
		{
			this._privateAssembly = assemblyIsPrivate;
			// The second flag is true unless the attribute usage sets it to false through its
			// named property.
			this._strip = true;
		}

		public bool AssemblyIsPrivate
		{
			get { return this._privateAssembly; }
		}

		public bool StripAfterObfuscation
		{
			get { return this._strip; }
			set { this._strip = value; }
		}

		private bool _privateAssembly;
		private bool _strip;
	}
}
