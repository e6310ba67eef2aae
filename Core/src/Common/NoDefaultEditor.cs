namespace Core.Common
{
    /// <summary>Дефолтный эдитор не загружен, показывать нечего.</summary>
    public class NoDefaultEditor : DefaultEditorException
    {
        /// <summary>The property name.</summary>
        private readonly string propertyName;

        /// <summary>Initializes a new instance of the <see cref="NoDefaultEditor"/> class.</summary>
        /// <param name="propertyName">The property name.</param>
        public NoDefaultEditor(string propertyName)
            : base(string.Format("There is no default editor for '{0}'", propertyName))
        {
            // Thrown by Show when no editor instance is held. The name is kept for handlers and
            // also appears in the message.
            this.propertyName = propertyName;
        }

        /// <summary>Gets the property name.</summary>
        public string PropertyName
        {
            get { return this.propertyName; }
        }
    }
}
