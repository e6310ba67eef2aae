using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;

namespace Core.Common
{
    /// <summary>Отображает дефолтный эдитор для свойства пользовательской информации. The class may throw an exception when working with editor.</summary>
    public sealed partial class DefaultEditorShower
    {
        /// <summary>The property name.</summary>
        private readonly string propertyName;
        /// <summary>The propert.</summary>
        private PropertyDescriptor propert;
        /// <summary>The value of property</summary>
        private object value;
        /// <summary>The editor.</summary>
        private UITypeEditor editor;

        /// <summary>Initializes a new instance of the <see cref="DefaultEditorShower"/> class. 
        ///             It causes load editor and value for current property.</summary>
        /// <param name="info">The info.</param>
        /// <param name="propertyName">The property name.</param>
        public DefaultEditorShower(BaseCustomInfo info, string propertyName)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }

            this.info = info;
            this.propertyName = propertyName;
            // DefaultEditorException subtypes pass through unchanged. Any other failure, including
            // reflection errors, is wrapped so callers catch one type.
            try
            {
                this.LoadPropertyAndEditor();
            }
            catch (DefaultEditorException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new DefaultEditorException(ex);
            }
        }

        /// <summary>Loads the property and editor.</summary>
        /// <exception cref="DefaultEditorException">It contains DefaultEditorException instance for specific reason of failure.</exception>
        private void LoadPropertyAndEditor()
        {
            Type infoType = info.GetType();
            // The property is looked up by exact name among public properties. If none is found,
            // FieldNotFoundException is thrown.
            PropertyInfo infoProperty = infoType.GetProperty(propertyName);
            if (infoProperty == null)
            {
                throw new FieldNotFoundException(propertyName);
            }
            // The value is read before the editor is resolved, so a failing getter aborts
            // construction.
            value = infoProperty.GetValue(info, null);
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(info);
            // This lookup is case-sensitive. The descriptor found here, not the PropertyInfo,
            // writes the new value in Show.
            propert = props.Find(propertyName, false);

            object[] attributes = infoProperty.GetCustomAttributes(true);
            EditorAttribute editor = null;
            // Attributes whose editor type cannot be loaded are skipped. Among the loadable ones,
            // the last found is used.
            foreach (object attribute in attributes)
            {
                if (attribute is EditorAttribute)
                {
                    EditorAttribute editorAttribute = (EditorAttribute)attribute;
                    Type attributeType = Type.GetType(editorAttribute.EditorTypeName);
                    if (attributeType != null)
                    {
                        editor = editorAttribute;
                    }
                }
            }
            if (editor == null)
            {
                throw new EditorNotFoundException(propertyName);
            }

            Type editorType = Type.GetType(editor.EditorTypeName);
            // The editor needs a public parameterless constructor. Without one, the constructor
            // wraps the failure in DefaultEditorException.
            this.editor = (UITypeEditor)editorType.GetConstructor(new Type[] {}).Invoke(new object[] {});
        }

        /// <summary>Show editor's form to user. This method needn't try-catch instruction, it shows all exceptions.</summary>
        /// <exception cref="Core.Common.NoDefaultEditor">It contains NoDefaultEditor instance for specific reason of failure.</exception>
        public void Show()
        {
            if (editor == null)
            {
                throw new NoDefaultEditor(this.propertyName);
            }
            PropertyDescriptorContext context = new PropertyDescriptorContext(this.propert, this.info);
            object newValue = editor.EditValue(            
                context,
                new EventServiceProvider(),
                value);
            // The property is written only when the editor returns a different value. The cached
            // value is updated too, so a second Show starts from it.
            if (!object.Equals(newValue, value))
            {
                this.propert.SetValue(this.info, newValue);
                value = newValue;
            }
        }

        /// <summary>Show editor's form to user. This method needn't try-catch instruction, it's shows all exceptions.</summary>
        /// <param name="info">The info.</param>
        /// <param name="propertyName">The property name.</param>
        /// <exception cref="Core.Common.NoDefaultEditor">It contains NoDefaultEditor instance for specific reason of failure.</exception>
        /// <exception cref="Core.Common.DefaultEditorException">It contains DefaultEditorException instance for specific reason of failure.</exception>
        public static void Show(BaseCustomInfo info, string propertyName)
        {
            // Construction failures surface as DefaultEditorException before anything is shown.
            DefaultEditorShower shower = new DefaultEditorShower(info, propertyName);
            shower.Show();
        }

    }
}
