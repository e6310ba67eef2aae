namespace System.Reflection
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    /// <summary>
    /// Instructs obfuscation tools to treat the assembly as private or public.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    [ComVisible(true)]
    internal sealed class ObfuscateAssemblyAttribute : Attribute
    {
        /// <summary>
        /// This field is assigned only in the constructor, so AssemblyIsPrivate is fixed once the
        /// attribute is created.
        /// </summary>
        private bool m_assemblyIsPrivate;
        private bool m_stripAfterObfuscation;

        /// <summary>
        /// Determines whether the type and all its members should be marked 
        /// as private after obfuscation.
        /// </summary>
        /// <param name="assemblyIsPrivate">true if this assembly should be marked 
        /// as private in the metadata; else the assembly will be left with the 
        /// public visibility.
        /// </param>
        public ObfuscateAssemblyAttribute(bool assemblyIsPrivate)
        {
            m_assemblyIsPrivate = assemblyIsPrivate;
            m_stripAfterObfuscation = true;
        }

        /// <summary>
        /// Determines whether the assembly was masked as public or private.
        /// </summary>
        /// <value><c>true</c> if the assembly was masked as private; <c>false</c> if the assembly was masked as public.</value>
        public bool AssemblyIsPrivate
        {
            get { return m_assemblyIsPrivate; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ObfuscateAssemblyAttribute"/> is stripped after obfuscation.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if stripped; otherwise, <c>false</c>.
        /// </value>
        public bool StripAfterObfuscation
        {
            get { return m_stripAfterObfuscation; }
            set { m_stripAfterObfuscation = value; }
        }
    }

    /// <summary>
    /// Specifies that only a single portion of a program is obfuscated.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Assembly |
        AttributeTargets.Class |
        AttributeTargets.Struct |
        AttributeTargets.Enum |
        AttributeTargets.Method |
        AttributeTargets.Property |
        AttributeTargets.Field |
        AttributeTargets.Event |
        AttributeTargets.Interface |
        AttributeTargets.Parameter |
        AttributeTargets.Delegate,
        AllowMultiple = true,
        Inherited = false)]
    [ComVisible(true)]
    internal sealed class ObfuscationAttribute : Attribute
    {
        /// <summary>
        /// Several instances may sit on one target because AllowMultiple is true, for example one
        /// per Feature, each with its own Exclude and ApplyToMembers settings.
        /// </summary>
        private bool m_applyToMembers;
        private bool m_exclude;
        private string m_feature;
        private bool m_stripAfterObfuscation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObfuscationAttribute"/> class.
        /// </summary>
        public ObfuscationAttribute()
        {
            // With these defaults a bare attribute excludes the target and its members for every
            // feature, and is itself stripped afterwards; to have a target processed instead,
            // Exclude must be set to false explicitly.
            this.m_applyToMembers = true;
            this.m_exclude = true;
            // Feature is compared as a plain string, so a misspelled name is accepted here without
            // any error.
            this.m_feature = "all";
            this.m_stripAfterObfuscation = true;
        }

        /// <summary>
        /// Gets or sets whether the obfuscation should be applied to the 
        /// type's members.
        /// </summary>
        /// <value>
        /// <c>true</c> if the Obfuscation should be applied to this type's 
        /// members; otherwise, <c>false</c>.
        /// </value>
        public bool ApplyToMembers
        {
            get { return m_applyToMembers; }
            // This only has an effect when the attribute is on a type; for a member target there
            // are no members to apply it to.
            set { m_applyToMembers = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to exclude this type or member from obfuscation.
        /// </summary>
        /// <remarks>
        /// This value is <c>true</c> if the type or member should be excluded 
        /// from obfuscation; false if it should be included.
        /// </remarks>
        public bool Exclude
        {
            get { return m_exclude; }
            set { m_exclude = value; }
        }

        /// <summary>
        /// Gets or sets a named feature of the obfuscation engine.
        /// </summary>
        /// <value>The feature value is a string, and can be 
        /// user-defined, supporting a new, as-yet undefined, 
        /// feature of the obfuscation engine.
        /// </value>
        public string Feature
        {
            get { return m_feature; }
            // No validation is done, so null or empty strings are stored as given.
            set { m_feature = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ObfuscationAttribute"/> is stripped after obfuscation.
        /// </summary>
        /// <value>
        /// <c>true</c> if stripped; otherwise, <c>false</c>.
        /// </value>
        public bool StripAfterObfuscation
        {
            get { return m_stripAfterObfuscation; }
            set { m_stripAfterObfuscation = value; }
        }
    }

}
