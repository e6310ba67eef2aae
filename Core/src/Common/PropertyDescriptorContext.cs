using System;
using System.ComponentModel;

namespace Core.Common
{
    /// <summary>Контекст свойства для вызова эдитора вне PropertyGrid.</summary>
    public class PropertyDescriptorContext : ITypeDescriptorContext
    {
        /// <summary>The property descriptor.</summary>
        private readonly PropertyDescriptor propertyDescriptor;
        /// <summary>The component that owns the property.</summary>
        private readonly object instance;

        /// <summary>Initializes a new instance of the <see cref="PropertyDescriptorContext"/> class.</summary>
        /// <param name="propertyDescriptor">Дескриптор редактируемого свойства.</param>
        /// <param name="instance">Объект, свойство которого редактируется.</param>
        public PropertyDescriptorContext(PropertyDescriptor propertyDescriptor, object instance)
        {
            this.propertyDescriptor = propertyDescriptor;
            this.instance = instance;
        }

        /// <summary>Контейнер отсутствует.</summary>
        public IContainer Container
        {
            // There is no container. Editors that look one up get null.
            get { return null; }
        }

        /// <summary>Объект, свойство которого редактируется.</summary>
        public object Instance
        {
            get { return this.instance; }
        }

        /// <summary>Дескриптор редактируемого свойства.</summary>
        public PropertyDescriptor PropertyDescriptor
        {
            get { return this.propertyDescriptor; }
        }

        /// <summary>Изменение объекта всегда разрешено.</summary>
        /// <returns>true</returns>
        public bool OnComponentChanging()
        {
            // Changes are always allowed, with no cancel path.
            return true;
        }

        /// <summary>Уведомление об изменении объекта. Объект вне дизайнера, уведомлять некого.</summary>
        public void OnComponentChanged()
        {
        }

        /// <summary>Сервисы предоставляются только для ITypeDescriptorContext.</summary>
        /// <param name="serviceType">Тип сервиса.</param>
        /// <returns>Сервис или null.</returns>
        public object GetService(Type serviceType)
        {
            // Only this context itself is served. Any other service, including editor services,
            // comes back as null.
            if (serviceType == typeof(ITypeDescriptorContext))
            {
                return this;
            }
            return null;
        }
    }
}
