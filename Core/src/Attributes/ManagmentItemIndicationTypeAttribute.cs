using System;

namespace Core.Attributes
{
    /// <summary>
    /// Задает тип раскраски (IManagmentItemIndication) значения свойства в таблице управления
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class ManagmentItemIndicationTypeAttribute : Attribute
    {
        private readonly Type indicationType;
        /// <summary>
        /// Cached instance, shared by every read of this attribute object.
        /// </summary>
        private IManagmentItemIndication indication;

        public ManagmentItemIndicationTypeAttribute(Type indicationType)
        {
            this.indicationType = indicationType;
        }

        public Type IndicationType
        {
            get { return this.indicationType; }
        }

        /// <summary>
        /// Экземпляр раскраски (создается при первом обращении; null, если тип не раскраска)
        /// </summary>
        public IManagmentItemIndication Indication
        {
            get
            {
                // A type that does not implement IManagmentItemIndication yields null, and the
                // check repeats on each read. CreateInstance needs a public parameterless
                // constructor.
                if (this.indication == null && this.indicationType != null
                    && typeof(IManagmentItemIndication).IsAssignableFrom(this.indicationType))
                    this.indication = (IManagmentItemIndication)Activator.CreateInstance(this.indicationType);
                return this.indication;
            }
        }
    }
}
