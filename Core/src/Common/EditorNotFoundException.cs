namespace Core.Common
{
    /// <summary>У свойства пользовательской информации нет атрибута эдитора с загружаемым типом.</summary>
    public class EditorNotFoundException : DefaultEditorException
    {
        /// <summary>The property name.</summary>
        private readonly string propertyName;

        /// <summary>Initializes a new instance of the <see cref="EditorNotFoundException"/> class.</summary>
        /// <param name="propertyName">The property name.</param>
        public EditorNotFoundException(string propertyName)
            : base(string.Format("Editor for property '{0}' is not found", propertyName))
        {
            // As a DefaultEditorException, it passes through the DefaultEditorShower constructor
            // unwrapped. For property Color the message reads: Editor for property 'Color' is not
            // found.
            this.propertyName = propertyName;
        }

        /// <summary>Gets the property name.</summary>
        public string PropertyName
        {
            get { return this.propertyName; }
        }
    }
}
