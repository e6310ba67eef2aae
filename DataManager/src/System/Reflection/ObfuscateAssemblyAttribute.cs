/*
 * Declares an internal assembly-level attribute, allowed once per assembly and not inherited, that
 * holds two boolean flags: one fixed by the constructor argument and one settable property.
 */
using System;
using System.Runtime.InteropServices;

namespace System.Reflection
{
    [AttributeUsage(
        AttributeTargets.Assembly,
        AllowMultiple = false,
        Inherited = false)]
    [ComVisible(true)]
    internal sealed class ObfuscateAssemblyAttribute : Attribute
    {
        public ObfuscateAssemblyAttribute(bool assemblyIsPrivate)
        {
            isPrivate = assemblyIsPrivate;
            // The second flag starts as true and changes only if a caller sets the property
            // afterwards.
            stripAfterObfuscation = true;
        }

        public bool AssemblyIsPrivate => isPrivate;

        public bool StripAfterObfuscation
        {
            get => stripAfterObfuscation;
            set => stripAfterObfuscation = value;
        }

        private bool isPrivate;

        private bool stripAfterObfuscation;
    }
}
