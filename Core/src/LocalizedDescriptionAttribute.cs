using System;
using System.ComponentModel;
using System.Reflection;

namespace Core
{
    /// <summary>
    /// Описание (обычно значения перечисления), текст которого берется из статического
    /// строкового свойства resourceKey класса ресурсов resourceType (например Strings),
    /// а если такого нет - из локализации по ключу resourceKey.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = true)]
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private readonly string resourceKey;
        private readonly Type resourceType;

        public LocalizedDescriptionAttribute(string resourceKey, Type resourceType)
        {
            this.resourceKey = resourceKey;
            this.resourceType = resourceType;
        }

        public string ResourceKey
        {
            get { return this.resourceKey; }
        }

        public Type ResourceType
        {
            get { return this.resourceType; }
        }

        /// <summary>
        /// Read on every access. A static string property of resourceType, public or not, wins only
        /// if non-empty. Otherwise, including a null type or empty key, the text comes from
        /// localization by resourceKey.
        /// </summary>
        public override string Description
        {
            get
            {
                if (this.resourceType != null && !string.IsNullOrEmpty(this.resourceKey))
                {
                    PropertyInfo property = this.resourceType.GetProperty(this.resourceKey,
                        BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                    if (property != null && property.PropertyType == typeof(string))
                    {
                        var text = (string)property.GetValue(null, null);
                        if (!string.IsNullOrEmpty(text))
                            return text;
                    }
                }
                return Localization.LocString.KeyToString(this.resourceKey);
            }
        }

        /// <summary>
        /// Описание значения перечисления (из LocalizedDescription/Description), или его имя
        /// </summary>
        public static string GetDescription(Enum value)
        {
            if (value == null)
                return string.Empty;
            // For a flags combination or an undefined number ToString gives "A, B" or digits, so
            // no field is found and that text is returned. Any DescriptionAttribute, including
            // this subclass, is used.
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field != null)
            {
                var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                if (attribute != null)
                    return attribute.Description;
            }
            return value.ToString();
        }
    }
}
