using System;

namespace Core.Attributes
{
    /// <summary>
    /// Порядок категории (группы свойств) при отображении в таблице свойств
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class GroupPropertyOrderAttribute : Attribute
    {
        private readonly int order;

        /// <summary>
        /// Any int is accepted, including negative values; no range is enforced.
        /// </summary>
        public GroupPropertyOrderAttribute(int order)
        {
            this.order = order;
        }

        public int Order
        {
            get { return this.order; }
        }
    }
}
