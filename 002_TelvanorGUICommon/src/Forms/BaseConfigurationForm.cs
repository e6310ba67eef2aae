using System;
using System.Windows.Forms;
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
        public static readonly Guid ID = new Guid("6C0B9E0D-4B1F-4F5A-9A43-2D1E7B3C8F10");

        private IConfiguratorControl _configuratorControl;

        private readonly PropertyGrid _propertyGrid = new PropertyGrid { Dock = DockStyle.Fill };

        private CustomTreeNode _node;

        public BaseConfigurationForm()
        {
            ShowInMenu = false;
            Controls.Add(_propertyGrid);
            _propertyGrid.PropertyValueChanged += PropertyGrid_PropertyValueChanged;
            ApplicationManager.Instance.GetDataModel().NodeSelect += DataModel_NodeSelect;
        }

        /// <summary>Свойства выбранного узла (узел без сведений - пустая таблица)</summary>
        private void DataModel_NodeSelect(object sender, DataEvent e)
        {
            RemoveConfiguratorControl();
            _node = ApplicationManager.Instance.GetDataController().GetSelectedNode();
            _propertyGrid.SelectedObject = _node == null ? null : _node.Info;
            _propertyGrid.Visible = true;
            Text = TabText = _node == null ? string.Empty : _node.CustomKey;
        }

        private void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            if (_node != null)
                ApplicationManager.Instance.GetDataController().NodeEdited(this, _node.Guid);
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
    }
}
