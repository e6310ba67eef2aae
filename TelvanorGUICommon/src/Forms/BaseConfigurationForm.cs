using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Core.Attributes;
using Core.Controls;
using Core.tree;
using DataManager.Events;
using Engine;
using Telvanor.GUI.Common.Forms.FormManager;

namespace Telvanor.GUI.Common.Forms
{
    /// <summary>
    /// Пристыкованная форма настройки: показывает редактор (IConfiguratorControl), который
    /// модуль устройства вызывает через LowEventManager.ReiseConfigurator, а без него - свойства
    /// выбранного узла (Grid, в который DataController.SelectNode грузит узел; правка - NodeEdited).
    /// </summary>
    public class BaseConfigurationForm : RegisteredForm, IConfiguratorForm
    {
        /// <summary>
        /// ShowForm and CloseForm address this form through FormManager by this ID.
        /// </summary>
        public static readonly Guid ID = new Guid("6C0B9E0D-4B1F-4F5A-9A43-2D1E7B3C8F10");

        private IConfiguratorControl _configuratorControl;

        private readonly PropertyGrid _propertyGrid = new PropertyGrid { Dock = DockStyle.Fill };

        private CustomTreeNode _node;

        private DynamicProperties _properties;

        public BaseConfigurationForm()
        {
            ShowInMenu = false;
            Controls.Add(_propertyGrid);
            _propertyGrid.PropertyValueChanged += PropertyGrid_PropertyValueChanged;
            ApplicationManager.Instance.GetDataModel().NodeSelect += DataModel_NodeSelect;
            // тот же узел, выбранный на другой вкладке, показывает строки её режима просмотра
            ApplicationManager.Instance.GetDataModel().NodeChangeView += (sender, e) => ShowProperties();
            // Сохранить и Сохранить как пишут и то, что показывает ещё не убранный редактор
            ApplicationManager.Instance.GetDataModel().BeforeSaveProject += (sender, e) =>
            {
                if (_configuratorControl != null)
                    _configuratorControl.SaveData();
            };
        }

        /// <summary>Свойства выбранного узла (узел без сведений - пустая таблица)</summary>
        private void DataModel_NodeSelect(object sender, DataEvent e)
        {
            RemoveConfiguratorControl();
            _node = ApplicationManager.Instance.GetDataController().GetSelectedNode();
            ShowProperties();
            _propertyGrid.Visible = true;
            // The caption is empty when no node is selected.
            Text = TabText = _node == null ? string.Empty : _node.CustomKey;
        }

        private void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            if (_node != null)
            {
                ApplicationManager.Instance.GetDataController().NodeEdited(this, _node.Guid);
                // строки, зависящие от изменённого свойства, показываются заново
                ShowProperties();
            }
        }

        /// <summary>Показывает свойства узла через DynamicProperties (снимая их с прежнего узла)</summary>
        private void ShowProperties()
        {
            // The old provider must be removed before the new one is built. DynamicProperties
            // takes the instance's current provider as its parent, so showing the same Info again
            // would otherwise wrap one filter inside another.
            if (_properties != null)
                TypeDescriptor.RemoveProvider(_properties, _properties.Info);
            _properties = _node == null || _node.Info == null ? null : new DynamicProperties(_node.Info);
            if (_properties != null)
                TypeDescriptor.AddProvider(_properties, _node.Info);
            // The grid is given node.Info itself, and the provider registered for that instance
            // supplies the filtered rows. An empty array clears the grid.
            _propertyGrid.SelectedObjects = _properties == null ? new object[0] : new object[] { _node.Info };
        }

        public override Guid GetFormID()
        {
            return ID;
        }

        /// <summary>Ставит в форму редактор для объекта instance (прежний редактор сохраняется и убирается)</summary>
        public void InsertControl(IConfiguratorControl value, object instance)
        {
            RemoveConfiguratorControl();

            _configuratorControl = value;
            value.SetInstance(instance);

            var control = value as Control;
            // An editor that is not a Control gets no place in the form, and the property grid
            // stays visible.
            if (control != null)
            {
                control.Dock = DockStyle.Fill;
                Controls.Add(control);
                _propertyGrid.Visible = false;
            }

            Text = value.GetFormCaption();
            TabText = Text;
        }

        public void ShowForm()
        {
            FormManager.FormManager.Instance.ShowForm(ID);
        }

        /// <summary>Сохраняет данные редактора, убирает его и скрывает форму</summary>
        public void CloseForm()
        {
            RemoveConfiguratorControl();
            FormManager.FormManager.Instance.HideForm(ID);
        }

        private void RemoveConfiguratorControl()
        {
            // The editor is held in a local and the field is nulled first. A re-entrant call from
            // NodeSelect then returns at the null check, so the editor is saved and disposed only
            // once.
            IConfiguratorControl configuratorControl = _configuratorControl;
            if (configuratorControl == null)
                return;

            // сохранение данных редактора может снова выбрать узел
            _configuratorControl = null;
            configuratorControl.SaveData();

            var control = configuratorControl as Control;
            if (control != null)
            {
                Controls.Remove(control);
                control.Dispose();
            }
            _propertyGrid.Visible = true;
        }

        /// <summary>
        /// Свойства узла для таблицы: без свойств, которые DynamicPropertyFilter / DynamicPropertyByViewmode
        /// скрывают при текущих значениях, и только для чтения там, где так велит DynamicReadonlyPropertyFilter
        /// </summary>
        private sealed class DynamicProperties : TypeDescriptionProvider
        {
            public readonly object Info;

            public DynamicProperties(object info) : base(TypeDescriptor.GetProvider(info))
            {
                Info = info;
            }

            public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
            {
                return new DynamicPropertiesDescriptor(base.GetTypeDescriptor(objectType, instance), instance);
            }
        }

        private sealed class DynamicPropertiesDescriptor : CustomTypeDescriptor
        {
            private readonly object _info;

            public DynamicPropertiesDescriptor(ICustomTypeDescriptor parent, object info) : base(parent)
            {
                _info = info;
            }

            public override PropertyDescriptorCollection GetProperties()
            {
                // Delegates to the filtered overload, so callers that pass no attributes see the
                // same rows.
                return GetProperties(null);
            }

            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                var shown = new List<PropertyDescriptor>();
                foreach (PropertyDescriptor property in base.GetProperties(attributes))
                {
                    var filter = (DynamicPropertyFilterAttribute)property.Attributes[typeof(DynamicPropertyFilterAttribute)];
                    var byViewmode = (DynamicPropertyByViewmodeAttribute)property.Attributes[typeof(DynamicPropertyByViewmodeAttribute)];
                    var readOnly = (DynamicReadonlyPropertyFilterAttribute)property.Attributes[typeof(DynamicReadonlyPropertyFilterAttribute)];
                    // A row is dropped if either visibility filter fails. A dropped row is never
                    // considered for read-only.
                    if ((filter != null && !Holds(filter.PropertyName, filter.ShowOn)) || (byViewmode != null && !Holds(byViewmode.PropertyName, byViewmode.ShowOn)))
                        continue;
                    // A read-only row is a copy of the descriptor with ReadOnlyAttribute.Yes
                    // added. The property on the object is not changed.
                    shown.Add(readOnly != null && Holds(readOnly.PropertyName, readOnly.ReadOnlyOn)
                        ? TypeDescriptor.CreateProperty(property.ComponentType, property, ReadOnlyAttribute.Yes)
                        : property);
                }
                return new PropertyDescriptorCollection(shown.ToArray());
            }

            /// <summary>Значение свойства name (для "ViewMode" - режим просмотра вкладки) - одно из values через запятую</summary>
            private bool Holds(string name, string values)
            {
                // Values are read through the unfiltered base properties, so a filter may depend
                // on a property that is itself hidden.
                object value = name == "ViewMode"
                    ? ApplicationManager.Instance.GetDataController().GetLastSelectedViewMode()
                    : base.GetProperties()[name].GetValue(_info);
                // Matching is exact text after Convert.ToString, with no trimming. For ShowOn
                // "1,2" a value of 2 matches, but "1, 2" yields " 2" and does not. Enum values
                // compare by member name.
                return values.Split(',').Contains(Convert.ToString(value));
            }
        }
    }
}
