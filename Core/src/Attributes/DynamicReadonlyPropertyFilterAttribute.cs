using System;

namespace Core.Attributes
{
    /// <summary>
    /// Свойство доступно в таблице свойств только для чтения, когда свойство PropertyName
    /// того же объекта (или режим просмотра "ViewMode") имеет одно из значений ReadOnlyOn (через запятую).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class DynamicReadonlyPropertyFilterAttribute : Attribute
    {
        private readonly string propertyName;
        private readonly string readOnlyOn;

        /// <summary>
        /// Stored unchanged: ReadOnlyOn remains the raw comma-separated list, such as "True", and
        /// null or empty text is accepted without checks.
        /// </summary>
        public DynamicReadonlyPropertyFilterAttribute(string propertyName, string readOnlyOn)
        {
            this.propertyName = propertyName;
            this.readOnlyOn = readOnlyOn;
        }

        /// <summary>
        /// Имя свойства, от значения которого зависит доступность
        /// </summary>
        public string PropertyName
        {
            get { return this.propertyName; }
        }

        /// <summary>
        /// Значения (через запятую), при которых свойство только для чтения
        /// </summary>
        public string ReadOnlyOn
        {
            get { return this.readOnlyOn; }
        }
    }
}
