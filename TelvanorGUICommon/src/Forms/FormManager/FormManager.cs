/*
 * Single shared manager that creates registered dockable forms, tracks them by identifier and
 * switches the main DockPanel between named layouts. Callers register form types with
 * RegisterForms before Initialize. Initialize then restores the current layout, creating each form
 * the saved XML names through the Guid overload of ReloadLayoutsFunc, and afterwards creates the
 * remaining registered types. SetLayout and ResetLayout save the on-screen arrangement and
 * per-form settings, hide and close everything, and rebuild the panel from the target layout held
 * by FormLayoutManager, restoring defaults first when needed. Forms stay alive across switches and
 * are reused by identifier rather than recreated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Telvanor.Configuration;
using Core;
using Core.Controls;
using Core.Logger;
using Engine;
using Localization;
using WeifenLuo.WinFormsUI.Docking;
using Size = System.Drawing.Size;

namespace Telvanor.GUI.Common.Forms.FormManager
{
    /// <summary>
    /// Класс отвечает за управление формами при незавимости их от главной формы.
    /// </summary>
	public partial class FormManager : IDisposable
	{
        /// <summary>
        /// Set by Initialize. Until then SaveWindowsPosition does nothing, while the
        /// layout-switching methods need it set.
        /// </summary>
        DockPanel m_mainPanel;
        /// <summary>
        /// Callback handed to the panel while it loads layout XML, mapping each form identifier to
        /// a form instance. It is bound to the Guid overload of ReloadLayoutsFunc.
        /// </summary>
        DeserializeDockContent _deserializeDockContent;

        /// <summary>
        /// Список описаний форм AppForms.
        /// </summary>
        readonly Dictionary<Guid, FormDescription> _descriptions = new Dictionary<Guid, FormDescription>();

        /// <summary>
        /// Описания классов форм.
        /// </summary>
        readonly Dictionary<Guid, Type> _descriptionTypes = new Dictionary<Guid, Type>();

        /// <summary>
        /// Не маппированные типы форм.
        /// </summary>
        readonly List<Type> _unmappedFromTypes = new List<Type>();

        // Определяет способ сохранения и загрузки лэйаутов форм
        readonly string m_defaultConfigurationFileName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), (@"UserLayouts.cfg"));
        /// <summary>
        /// Created in the constructor, so stored layouts are read as soon as the singleton is first
        /// touched.
        /// </summary>
        readonly FormLayoutManager m_layoutManager;
        /// <summary>
        /// Layout currently shown. It starts at the enum's default value, so Initialize loads that
        /// layout's stored bytes.
        /// </summary>
        FormLayout m_currentLayout;
        CustomMainForm m_mainForm;

        #region Events

        [Obsolete]
        public event EventHandler Destroy;

        /// <summary>
        /// Raised at the end of every layout switch, after the new layout is loaded, with a null
        /// sender and null arguments.
        /// </summary>
        public event EventHandler ChangeLayout;

        #endregion

        #region Construction

        /// <summary>
        /// Конструктор класса FormManager.
        /// </summary>
        private FormManager()
        {
            // Field initializers run before this body, so the defaults path next to the executable
            // is already set.
            m_layoutManager = new FormLayoutManager(m_defaultConfigurationFileName);
        }

        /// <summary>
        /// Built during type initialization, which also loads the stored layouts through the layout
        /// manager's constructor.
        /// </summary>
        static readonly FormManager _instance = new FormManager();

        /// <summary>
        /// Возвращает одну инстанцию класса FormManager
        /// </summary>
        public static FormManager Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Инициализирует менеджер форм.
        /// </summary>
        public void Initialize(DockPanel panel, CustomMainForm form)
        {
            m_mainPanel = panel;

            // Must exist before LoadWindowsPosition, which hands it to the panel.
            _deserializeDockContent = new DeserializeDockContent(this.ReloadLayoutsFunc);

            // Forms named in the stored layout are created first, by the deserializer, and their
            // types are dropped from the unmapped list.
            LoadWindowsPosition();

            // Then every registered type the layout did not name is instantiated, so those forms
            // also exist even though the layout leaves them hidden.
            this.ReloadLayoutsFunc();

            // Assigned last. MainForm stays null and MainformEnabled stays false until this point.
            m_mainForm = form;
        }


        /// <summary>
        /// Returns the live dictionary, not a copy, so changes by the caller affect the manager.
        /// </summary>
        public Dictionary<Guid, FormDescription> GetFormInformation()
        {
            return _descriptions;
        }

        /// <summary>
        /// Only records the types and constructs nothing. A duplicate FormGuid makes Dictionary.Add
        /// throw ArgumentException, and earlier items of the sequence stay registered.
        /// </summary>
        public void RegisterForms(IEnumerable<DescForm> forms)
        {
            foreach (var item in forms)
            {
                _descriptionTypes.Add(item.FormGuid, item.FormType);
                _unmappedFromTypes.Add(item.FormType);
            }
        }

        /// <summary>
        /// Yields null when the configuration form is not registered or does not implement
        /// IConfiguratorForm.
        /// </summary>
        public IConfiguratorForm GetConfiguratorForm()
        {
            var descriptor = GetFormDescriptor(BaseConfigurationForm.ID);
            if (descriptor == null)
                return null;

            var item = descriptor.GetForm();
            if (item == null)
                return null;

            return item as IConfiguratorForm;
        }

        #endregion

        #region Forms loading
        /// <summary>
        /// Возвращает RegisteredForm по ее guid.
        /// </summary>
        /// <param name="id">guid формы.</param>
        /// <returns></returns>
        private IDockContent ReloadLayoutsFunc(Guid id)
        {
            Type toRemove = null;
			IDockContent content = null;

            // формы, которые уже были инициализированы или проинициализированы
            if (_descriptions.ContainsKey(id))
                return _descriptions[id].GetForm();

            // формы, которые нужно проинициализировать, т.к. еще не было загрузки в расположение
            if (_descriptionTypes.ContainsKey(id))
            {
                // Creates a registered type the first time a layout names it. The type needs a
                // public parameterless constructor and must derive from RegisteredForm, because
                // failures are not caught in this method.
                var type = _descriptionTypes[id];
				var form = (RegisteredForm)type.GetConstructor(new Type[0])
                .Invoke(new object[0]);
				AddNewForm(form);

                // Removing the type keeps the bulk pass in the parameterless overload from
                // building a second instance.
                toRemove = type;
				content = form;
            }

            if (toRemove != null)
                _unmappedFromTypes.Remove(toRemove);

            // Null for an identifier that is neither created nor registered.
            return content;
        }

        /// <summary>
        /// Загружает форму в список форм.
        /// </summary>
        private void ReloadLayoutsFunc()
        {
            // загрузка не инициализированных форм
            foreach (var type in _unmappedFromTypes)
            {
                // Types that do not derive from RegisteredForm, and types without a public
                // parameterless constructor, are skipped without a log entry.
                if (!typeof(RegisteredForm).IsAssignableFrom(type))
                    continue;

                var cInfo = type.GetConstructor(new Type[0]);
                if (cInfo == null)
                    continue;
                // A throwing constructor is logged and the loop moves on to the next type.
                try
                {
                    var formObj = cInfo.Invoke(new object[0]) as RegisteredForm;
                    AddNewForm(formObj);
                }
                catch (Exception ex)
                {
                    Logger logger = ApplicationManager.Instance.GetLogger();
                    logger.Error(
                        String.Format("Impossible to initialize following form :\n{0}\nBecause :\n",
                                      type), ex);
                }
            }
        }

        private void LoadWindowsPosition()
        {
            // Only Initialize calls this, restoring the panel from the stored bytes of the current
            // layout.
            var ms = m_layoutManager.Get(m_currentLayout);

            m_mainPanel.LoadFromXml(ms, _deserializeDockContent);
        }

        #endregion

        #region Saving layout

        /// <summary>
        /// Serializes the panel as UTF-16 XML into the current layout's slot and persists every
        /// layout. Per-form settings are not saved here. Does nothing before Initialize.
        /// </summary>
        public void SaveWindowsPosition()
        {
            if (m_mainPanel == null)
                return;

            using (var ms = new MemoryStream())
            {
                m_mainPanel.SaveAsXml(ms, Encoding.Unicode);
                m_layoutManager.Set(m_currentLayout, ms);

                m_layoutManager.Save();
            }
        }

        /// <summary>
        /// Raised with the target layout: always by SetLayout, and by ResetLayout only when the
        /// layout changes.
        /// </summary>
        public event Action<FormLayout> OnBeforeSetLayout;
        /// <summary>
        /// Paired with OnBeforeSetLayout. SetLayout raises it in a finally block, so it fires even
        /// on a false return or an exception.
        /// </summary>
        public event Action<FormLayout> OnAfterSetLayout;

        private void SaveAndLoadWindowsPosition(FormLayout layout)
        {
            // Нужно сохранить расположение текущей раскладки в любом случае
            // если пользователь восставливал настройки раскладки, то выполняться не будет, чтобы не перетирать их
            if (!m_layoutManager.SettingDefault && m_currentLayout != layout && m_currentLayout != FormLayout.None)
            {
                // Also skipped when re-entering the same layout and when the current layout is
                // None, so the outgoing arrangement is stored only on a real switch.
                var ms = new MemoryStream();
                m_mainPanel.SaveAsXml(ms, Encoding.Unicode);
                m_layoutManager.Set(m_currentLayout, ms);
                m_layoutManager.Save();
            }


            // сбрасываем настройку восстановления базовых настроек
            m_layoutManager.SettingDefault = false;

            // Set before the panel is rebuilt, so if loading later throws, CurrentLayout already
            // reports the target.
            m_currentLayout = layout;

            // скрываем все формы, которые были созданны в предыдущем лэйаутн
            foreach (var item in _descriptions)
            {
                // Settings are written only for visible forms that implement ISavableControl. This
                // happens before hiding, because Visible turns false once a form is hidden.
                if (!(item.Value.GetForm() is ISavableControl))
                    continue;

                if (!item.Value.Visible)
                    continue;

                // пишем конфигурацию для текущей формы
                Configuration.Configuration.Instance.Save(item.Value.GetForm().GetFormID(),
                    ((ISavableControl)item.Value.GetForm()).SaveConfiguration(Configuration.Configuration.Instance.MainDocument));
            }

            foreach (var item in _descriptions)
            {
                // OnHide fires only for forms that were visible. Every form is then hidden and
                // detached from the panel so the new layout can dock it afresh.
                if (item.Value.Visible && item.Value.GetForm().OnHide != null)
                    item.Value.GetForm().OnHide();

                item.Value.GetForm().Hide();
                item.Value.GetForm().DockPanel = null;
                item.Value.GetForm().Visible = false;
            }

            // закрываем все панели, которые были созданны в предыдущем лэйауте
            var toDelete = new IDockContent[m_mainPanel.Contents.Count];
            // Works on a copied array because closing contents changes the panel's Contents
            // collection.
            m_mainPanel.Contents.CopyTo(toDelete, 0);

            foreach (var item in toDelete)
            {
                item.DockHandler.Close();
            }

            var content = new List<IDockContent>();
            foreach (var item in _descriptions)
            {
                content.Add(item.Value.GetForm());
            }

            var ms1 = m_layoutManager.Get(layout);
            // The deserializer hands back existing forms by identifier and creates only forms that
            // were never built.
            m_mainPanel.LoadFromXml(ms1, _deserializeDockContent);

            // загружаем настройки для видимых форм
            foreach (var item in _descriptions)
            {
                // OnShow and LoadConfiguration run only for forms that the new layout made
                // visible.
                if (item.Value.Visible)
                    if (item.Value.GetForm().OnShow != null)
                        item.Value.GetForm().OnShow();

                if (!(item.Value.GetForm() is ISavableControl))
                    continue;

                if (item.Value.Visible)
                    ((ISavableControl)item.Value.GetForm()).LoadConfiguration(Configuration.Configuration.Instance.Load(item.Value.GetForm().GetFormID()));
            }

            if (ChangeLayout != null)
                ChangeLayout(null, null);
        }

        /// <summary>
        /// True when every form deriving from RegisteredCheckNewForm reports IsNewForm for the
        /// layout. Other forms are ignored, so with no such forms it returns true. Example: a
        /// checkable form listing only Monitoring returns false from IsNewForm for Configuration,
        /// which makes this false, and the caller restores Configuration's defaults.
        /// </summary>
        private bool IsFormsNotDefault(FormLayout layout)
        {
            return _descriptions.All(item => !(item.Value.GetForm() is RegisteredCheckNewForm) ||
                                              (item.Value.GetForm() as RegisteredCheckNewForm).IsNewForm(layout));
        }

        #endregion

        public bool SetLayout(FormLayout layout)
        {
            if (OnBeforeSetLayout != null)
                OnBeforeSetLayout(layout);

            try
            {
                // Returns true after a switch, or when the layout differs or a default restore is
                // pending. Otherwise it returns false without touching the panel.
                if (m_layoutManager.SettingDefault || m_currentLayout != layout)
                {
                    if (!IsFormsNotDefault(layout))
                        RestoreDefaultLayout(layout);

                    SaveAndLoadWindowsPosition(layout);
                    return true;
                }
                return false;
            }
            catch
            {
                // Any exception shows a warning, then restores defaults and retries once. A second
                // failure propagates to the caller after OnAfterSetLayout fires.
                Core.MessageBox.Show(
                    LocString.KeyToString("DefaultLayoutsDlg.Error.AfterRestoringDefaultLayouts"),
                    LocString.KeyToString("DefaultLayoutsDlg.Error.TitleError"), MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                RestoreDefaultLayout(layout);
                SaveAndLoadWindowsPosition(layout);
                return true;
            }
            finally
            {
                if (OnAfterSetLayout != null)
                    OnAfterSetLayout(layout);
            }
        }

        /// <summary>
        /// Reloads the layout even when it is already current. The before and after events are
        /// raised only when the layout differs. When the target is already current, the on-screen
        /// arrangement is not saved first and is replaced by the stored or default bytes.
        /// </summary>
        public void ResetLayout(FormLayout layout)
        {
            bool bNeedEvent = false;
            if (m_currentLayout != layout)
                bNeedEvent = true;

            if (bNeedEvent)
            {
                if (OnBeforeSetLayout != null)
                    OnBeforeSetLayout(layout);
            }

            try
            {
                if (!IsFormsNotDefault(layout))
                    RestoreDefaultLayout(layout);

                SaveAndLoadWindowsPosition(layout);
            }
            finally
            {
                if (bNeedEvent)
                {
                    if (OnAfterSetLayout != null)
                        OnAfterSetLayout(layout);
                }
            }
        }

        /// <summary>
        /// Overwrites the stored layout from the defaults file, notifies each form, and writes the
        /// configuration to file. Checkable forms mark the layout as defaulted when notified.
        /// SettingDefault is now set, so the next switch keeps the restored bytes instead of saving
        /// the screen over them. If SetDefault fails, it only logs, and forms are still notified.
        /// </summary>
        public void RestoreDefaultLayout(FormLayout layout)
        {
            m_layoutManager.SetDefault(layout);
            foreach (var description in _descriptions)
            {
                description.Value.GetForm().AfterSetDefaultLayout(layout);
            }
            Configuration.Configuration.Instance.SaveToFile();
        }

        /// <summary>
        /// Возвращает текущую раскладку.
        /// </summary>
        public FormLayout CurrentLayout
        {
            get { return m_currentLayout; }
        }


        /// <summary>
        /// Возвращает FormDescription формы по идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор формы.</param>
        /// <returns>FormDescription формы по идентификатору.</returns>
        public FormDescription GetFormDescriptor(Guid id)
        {
            if (!_descriptions.ContainsKey(id))
                return null;
            return _descriptions[id];
        }

        /// <summary>
        /// Удаляет из списка описаний form с идентификатором key.
        /// </summary>
        /// <param name="key">Идентификатор регистрируемой формы.</param>
        public void RemoveForm(Guid key)
        {
            // Only drops the description. The form is neither hidden nor disposed, and its type
            // stays registered, so a later layout that names it creates a new instance.
            if (_descriptions.ContainsKey(key))
                _descriptions.Remove(key);
        }

        /// <summary>
        /// Добавляет новое описание формы в список.
        /// </summary>
        /// <param name="form">Описываемая форма.</param>
        public void AddNewForm(RegisteredForm form)
        {
            // RegisterForm runs before the duplicate check. A second form with an existing
            // identifier is therefore registered with the manager but not stored, and the first
            // one stays.
            var description = new FormDescription(form);
            form.RegisterForm(this);

            if (!_descriptions.ContainsKey(description.Key))
                _descriptions.Add(description.Key, description);
        }

        /// <summary>
        /// Показать форму.
        /// </summary>
        /// <param name="formID">Идентификатор формы.</param>
        public void ShowForm(Guid formID)
        {
            FormDescription formDescriptor = GetFormDescriptor(formID);
            if (formDescriptor == null)
                return;

            RegisteredForm form = formDescriptor.GetForm();

            // Unknown identifiers are ignored. A hidden form is shown on the main panel and gets
            // OnShow. Activate runs every time, so an already visible form is brought forward.
            if (!formDescriptor.Visible)
            {
                form.Show(m_mainPanel);
                if (form.OnShow != null)
                    form.OnShow();
            }
            form.Activate();
        }

        /// <summary>
        /// Показать форму.
        /// </summary>
        /// <param name="formID">Идентификатор формы.</param>
        /// <param name="state">Состояние отображения</param>
        public void ShowForm(Guid formID, DockState state)
        {
            FormDescription formDescriptor = GetFormDescriptor(formID);
            if (formDescriptor == null)
                return;

            RegisteredForm form = formDescriptor.GetForm();

            // Unlike the overload without a state, this one does not activate a form that is
            // already visible.
            if (!formDescriptor.Visible)
            {
                form.Show(m_mainPanel, state);
                if (form.OnShow != null)
                    form.OnShow();
            }
        }

        /// <summary>
        /// Показать форму.
        /// </summary>
        /// <param name="formID">Идентификатор формы.</param>
        public void ShowForm(Guid formID, String text)
        {
            FormDescription formDescriptor = GetFormDescriptor(formID);
            if (formDescriptor == null)
                return;

            RegisteredForm form = formDescriptor.GetForm();

            // The captions change even when the form is already visible.
            form.TabText = text;
            form.Text = text;

            if (!formDescriptor.Visible)
            {
                form.Show(m_mainPanel);
                if (form.OnShow != null)
                    form.OnShow();
            }
        }

        /// <summary>
        /// Показать форму.
        /// </summary>
        /// <param name="formID">Идентификатор формы.</param>
        public void ShowForm(Guid formID, object[] parameters)
        {
            FormDescription formDescriptor = GetFormDescriptor(formID);
            if (formDescriptor == null)
                return;

            RegisteredForm form = formDescriptor.GetForm();

            // The first element supplies both captions. A non-string element gives null captions,
            // and an empty or null array throws before anything is shown.
            form.TabText = parameters[0] as String;
            form.Text = parameters[0] as String;

            // The whole array is handed to the form, including the first element.
            form.Parameters = parameters;

            if (!formDescriptor.Visible)
            {
                form.Show(m_mainPanel);
                if (form.OnShow != null)
                    form.OnShow();
            }
        }


        /// <summary>
        /// Скрывает окно
        /// </summary>
        /// <param name="formID">Уникальный идентификатор окна</param>
        public void HideForm(Guid formID)
        {
            FormDescription formDescriptor = GetFormDescriptor(formID);
            if (formDescriptor == null)
                return;

            RegisteredForm form = formDescriptor.GetForm();

            // Hides without calling OnHide, unlike a layout switch.
            if (formDescriptor.Visible)
            {
                form.Hide();
            }
        }

        /// <summary>
        /// Главная форма
        /// </summary>
        public CustomMainForm MainForm
        {
            get
            {
                return m_mainForm;
            }
        }

        /// <summary>
        /// Активированна ли главная форма
        /// </summary>
        public bool MainformEnabled
        {
            get
            {
                // Reports only whether Initialize supplied a main form. The form's Enabled state
                // is not consulted.
                if (m_mainForm == null)
                    return false;

                return true;
            }
        }


        /// <summary>
        /// Пристыкует указанную форму
        /// </summary>
        /// <param name="form"></param>
        /// <param name="style"></param>
        /// <returns></returns>
        public bool DockTo(RegisteredForm form, DockStyle style)
        {
            try
            {
                // Any exception is swallowed and reported as false.
                form.DockTo(m_mainPanel, style);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Пристыковывает указанную форму
        /// </summary>
        /// <param name="form"></param>
        /// <param name="style"></param>
        /// <param name="dockState"></param>
        /// <param name="pane"></param>
        /// <returns></returns>
        public bool DockTo(RegisteredForm form, DockPane pane, DockStyle style, DockState dockState)
        {
            try
            {
                // The panel is assigned before docking at index 0 of the given pane. The requested
                // state is applied after docking.
                form.DockPanel = m_mainPanel;
                form.DockTo(pane, style, 0);
                form.DockState = dockState;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public void ShowForm(Guid formID, System.Drawing.Rectangle rect)
        {
            FormDescription formDescriptor = GetFormDescriptor(formID);
            if (formDescriptor == null) 
                return;

            RegisteredForm form = formDescriptor.GetForm();

            // Shows the form at the given rectangle only when it is hidden. A visible form keeps
            // its place.
            if (!formDescriptor.Visible)
            {
                form.Show(m_mainPanel, rect);
                if (form.OnShow != null)
                    form.OnShow();
            }
        }

        private static void InvalidateRecursively(Control item)
		{
			// Any control with an instance method named ApplyLocString, public or not, has it
			// invoked with no arguments and is repainted. Children are visited whether or not
			// their parent had the method.
			MethodInfo method = item.GetType().GetMethod("ApplyLocString",
			                                             BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

			if (method != null)
			{
				method.Invoke(item, null);
				item.Invalidate();
			}
			foreach (Control child in item.Controls)
				InvalidateRecursively(child);
		}

        public void ReinitLocalization()
        {
            // Covers every registered form and then the main form, which Initialize must have set.
            foreach (var form in _descriptions)
            {
                InvalidateRecursively(form.Value.GetForm());
            }

            InvalidateRecursively(m_mainForm);
        }

        public void ReloadLayouts()
        {
            // Reloads the stored layout bytes only. The panel changes at the next SetLayout or
            // ResetLayout.
            m_layoutManager.Load();
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // With false, nothing is released. With true, every registered form is disposed and
            // forgotten, while registered types and the layout manager are kept.
            if (!disposing)
                return;

            foreach (var description in _descriptions.Values)
                description.GetForm().Dispose();
            _descriptions.Clear();
            m_mainPanel = null;
        }
        #endregion
    }
}
