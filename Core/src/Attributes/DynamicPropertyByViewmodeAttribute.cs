using System;

namespace Core.Attributes
{
    /// <summary>
    /// Свойство показывается в таблице свойств, только когда режим просмотра (свойство PropertyName,
    /// обычно "ViewMode", значения Core.Commands.ViewMode) равен одному из значений ShowOn (через запятую).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class DynamicPropertyByViewmodeAttribute : Attribute
    {
        /// <summary>
        /// Both values are fixed at construction, so the attribute never changes afterwards.
        /// </summary>
        private readonly string propertyName;
        private readonly string showOn;

        /// <summary>
        /// showOn is kept as raw comma-separated text, such as "1,3". It is not split, trimmed or
        /// checked for null here.
        /// </summary>
        public DynamicPropertyByViewmodeAttribute(string propertyName, string showOn)
        {
            this.propertyName = propertyName;
            this.showOn = showOn;
        }

        /// <summary>
        /// Имя свойства (параметра), задающего режим просмотра
        /// </summary>
        public string PropertyName
        {
            get { return this.propertyName; }
        }

        /// <summary>
        /// Режимы просмотра (через запятую), в которых свойство показывается
        /// </summary>
        public string ShowOn
        {
            get { return this.showOn; }
        }
    }
}
