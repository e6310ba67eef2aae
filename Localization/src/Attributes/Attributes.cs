/*
 * Localization keys are translated once, when each attribute is constructed, through
 * LocString.KeyToString. The description and display-name attributes pass the translated text to
 * their framework base classes and keep the raw key for Key. The property attribute maps plain
 * keys to translated values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Localization.Attributes
{
    public class DescriptionLocAttribute : DescriptionAttribute
    {
        private readonly string key;

        public DescriptionLocAttribute(string text)
            : base(global::Localization.LocString.KeyToString(text))
        {
            this.key = text;
        }

        public string Key
        {
            get
            {
                return this.key;
            }
        }
    }
}

namespace Localization.Attributes
{
    public class DisplayNameLocAttribute : DisplayNameAttribute
    {
        private readonly string key;

        public DisplayNameLocAttribute(string text)
            : this(text, 0)
        {
            this.key = text;
        }

        /// <summary>
        /// A nonzero index appends that many spaces, e.g. index 2 gives the translated text plus
        /// two spaces, so identical names stay distinct strings; a negative index makes the string
        /// constructor throw.
        /// </summary>
        public DisplayNameLocAttribute(string text, int index)
            : base(index == 0 ?
                 global::Localization.LocString.KeyToString(text) :
                 global::Localization.LocString.KeyToString(text) + new string(' ', index))
        {
            this.key = text;
        }

        public string Key
        {
            get
            {
                return this.key;
            }
        }
    }
}

namespace Localization.Attributes
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class DynamicPropertyDescriptionLocAttribute : Attribute
    {
        private readonly Dictionary<string, string> localeLookup = new Dictionary<string, string>();

        /// <summary>
        /// keys and values are parallel: values[i] is translated and stored under keys[i]; a
        /// shorter values array or a repeated key throws.
        /// </summary>
        public DynamicPropertyDescriptionLocAttribute(
            string[] keys, string[] values)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                localeLookup.Add(keys[i], LocString.KeyToString(values[i]));
            }
        }

        public bool Contains(string key)
        {
            return localeLookup.ContainsKey(key);
        }

        /// <summary>
        /// An absent key throws KeyNotFoundException, so check Contains first.
        /// </summary>
        public string GetValue(string key)
        {
            return localeLookup[key];
        }
    }
}
