using System;

namespace Core.Attributes
{
    /// <summary>
    /// Свойство показывается в таблице свойств, только когда свойство PropertyName
    /// того же объекта имеет одно из значений ShowOn (список через запятую: "7,8,9", "True", "RelayGroup").
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class DynamicPropertyFilterAttribute : Attribute
    {
        private readonly string propertyName;
        private readonly string showOn;

        /// <summary>
        /// Both arguments are stored unchanged. ShowOn stays the raw comma-separated list, such as
        /// "7,8,9", and null or empty text is accepted.
        /// </summary>
        public DynamicPropertyFilterAttribute(string propertyName, string showOn)
        {
            this.propertyName = propertyName;
            this.showOn = showOn;
        }

        /// <summary>
        /// Имя свойства, от значения которого зависит показ
        /// </summary>
        public string PropertyName
        {
            get { return this.propertyName; }
        }

        /// <summary>
        /// Значения (через запятую), при которых свойство показывается
        /// </summary>
        public string ShowOn
        {
            get { return this.showOn; }
        }
    }
}
