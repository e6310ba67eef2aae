using System.ComponentModel;
using System.Drawing.Design;

using Core.Common;

namespace Core
{
    /// <summary>
    ///     Члены базового объекта для показа дефолтного эдитора (двойной щелчок по узлу)
    /// </summary>
    public partial class BaseCustomInfo
    {
        /// <summary>
        ///     Показывает дефолтный эдитор объекта: эдитор свойства, указанного атрибутом
        ///     [DefaultProperty], иначе первого свойства, у которого есть эдитор.
        ///     Наследники могут выбирать свойство по режиму отображения.
        /// </summary>
        /// <param name="viewMode">Режим отображения, из которого вызван эдитор</param>
        /// <exception cref="DefaultEditorException">Эдитор не найден или не может быть показан</exception>
        public virtual void ShowDefaultEditor(int viewMode)
        {
            string propertyName = GetDefaultEditorPropertyName(viewMode);
            // Null means neither [DefaultProperty] nor a property with an editor was found.
            if (propertyName == null)
            {
                throw new NoDefaultEditor(GetType().Name);
            }
            DefaultEditorShower.Show(this, propertyName);
        }

        /// <summary>
        ///     Имя свойства, эдитор которого показывается по умолчанию, или null
        /// </summary>
        /// <param name="viewMode">Режим отображения</param>
        protected virtual string GetDefaultEditorPropertyName(int viewMode)
        {
            // The [DefaultProperty] wins even when that property has no editor.
            PropertyDescriptor defaultProperty = TypeDescriptor.GetDefaultProperty(this);
            if (defaultProperty != null)
            {
                return defaultProperty.Name;
            }

            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(this))
            {
                // Properties are checked in TypeDescriptor order. The first browsable one with
                // both an EditorAttribute and a resolvable UITypeEditor is used.
                if (property.IsBrowsable && property.Attributes[typeof(EditorAttribute)] != null
                    && property.GetEditor(typeof(UITypeEditor)) != null)
                {
                    return property.Name;
                }
            }
            return null;
        }
    }
}
