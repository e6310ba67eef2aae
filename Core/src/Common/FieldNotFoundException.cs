namespace Core.Common
{
    /// <summary>У пользовательской информации нет свойства с таким именем.</summary>
    public class FieldNotFoundException : DefaultEditorException
    {
        /// <summary>The property name.</summary>
        private readonly string propertyName;

        /// <summary>Initializes a new instance of the <see cref="FieldNotFoundException"/> class.</summary>
        /// <param name="propertyName">The property name.</param>
        public FieldNotFoundException(string propertyName)
            : base(string.Format("Property '{0}' is not found", propertyName))
        {
            // Thrown when the info type has no public property with this name. It reaches callers
            // unwrapped because it is a DefaultEditorException subtype.
            this.propertyName = propertyName;
        }

        /// <summary>Gets the property name.</summary>
        public string PropertyName
        {
            get { return this.propertyName; }
        }
    }
}
