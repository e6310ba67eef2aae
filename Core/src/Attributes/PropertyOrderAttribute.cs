using System;

namespace Core.Attributes
{
    /// <summary>
    /// Порядок свойства внутри категории при отображении в таблице свойств
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class PropertyOrderAttribute : Attribute
    {
        private readonly int order;

        /// <summary>
        /// Any int is accepted, including negative values; no range is enforced.
        /// </summary>
        public PropertyOrderAttribute(int order)
        {
            this.order = order;
        }

        public int Order
        {
            get { return this.order; }
        }
    }
}
