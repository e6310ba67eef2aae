/*
 * Implements the configurator's preferences dialog, which moves settings between
 * Configuration.Instance and the form's check boxes, language list, file picker and traffic panel.
 * LoadConfig copies stored values into the controls. SaveConfig writes them back, refreshes only
 * those main-form parts whose setting changed, saves the configuration file, and then reapplies
 * the locale and the interface localization. A few settings skip that round trip and are written
 * as soon as their control changes: tab abbreviation, PDF moving and the chosen language. The
 * constructor fills the language list from the xml files under Content/Locale, and culturesDic
 * links each list index to its file path for the selection handler. OnCreateControl localizes the
 * captions and removes two tabs for users without the control-documents right.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Telvanor.Configuration;
using Telvanor.GUI.Common.Dialogs;
using Localization;
using Telvanor.GUI.Common.Forms.FormManager;
using System;
using Engine.Media;

namespace Telvanor.GUI.Config.Forms.PreferenceForms
{
	/// <summary>
	/// Окно настроек конфигуратора
	/// </summary>
	public class ConfiguratorPreferenceForm : BasePreferenceFormWithUpdate
	{
		/// <summary>
		/// Словарь соотношения элементов списка языков с языковыми файлами
		/// </summary>
		private readonly Dictionary<int, string> culturesDic = new Dictionary<int, string>();

        /// <summary>
        /// Создает окно настроек
        /// </summary>
        public ConfiguratorPreferenceForm()
		{
            // инициализация формы
			this.InitializeComponent();

            // назначение обработчиков событий
            this.applyTrafficCheckBox.CheckedChanged += this.applyTrafficCheckBox_CheckedChanged;

            // назначение цветов для панелей контроля трафика
            this.trafficPreferencePanel.trafficTrackBar.BackColor = SystemColors.Window;
            // Gives the embedded traffic panel's track bar and left panel the window colour so
            // they match the tab page background.
            this.trafficPreferencePanel.leftPanel.BackColor = SystemColors.Window;

            // Only the tab pages are detached here; their check boxes, file control and traffic
            // panel remain live objects, so LoadConfig and SaveConfig still read and write them.
            this.RemoveTabsFromControl();

            // загрузка списка языков
            this.LoadCultures();
		}

		/// <summary>
		/// Replaces the designer's fixed captions with strings that LocString.KeyToString resolves
		/// for the current locale. OnCreateControl calls it, so the texts are set when the form's
		/// handle is created rather than in the constructor.
		/// </summary>
		private void InitializeLocalization()
		{
			this.commonTabPage.Text = LocString.KeyToString("9BB706EA-7AC7-4A33-BEAA-734588083FBA");
			this.generalCategoryGroupBox.Text = LocString.KeyToString("38783E60-949F-4D95-8EEA-749AB3777A2E");
			this.visualGroupBox.Text = LocString.KeyToString("A00B633D-6CBE-4DC5-9F02-08ECFFDA8703");
			this.lastUpdateGroupBox.Text = LocString.KeyToString("3B62C760-2A31-465A-832A-146A64C88F2C");
			this.groupsGroupBox.Text = LocString.KeyToString("B8F7AB92-FFB6-4334-8E0B-1ED07C18C23E");
			this.languagesTabPage.Text = LocString.KeyToString("46659176-9F23-401B-988C-50C2902E2C90");
			this.toolStripButton.Text = LocString.KeyToString("B66FDF36-50C2-4C68-8528-DB8AAD25EDC9");
			this.xmlConfigurationCheckBox.Text = LocString.KeyToString("4DE6DAC4-FCB1-42F8-AFB7-E24C9F0BF98F");
			this.trafficGroupBox.Text = LocString.KeyToString("9BB4D5E3-51A9-4ABD-BB17-31A542E78A31");
			this.languagesGroupBox.Text = LocString.KeyToString("BF1711C6-0FBF-49BD-BFE8-CFC8C280BBBE");
			this.checkUpdateButton.Text = LocString.KeyToString("F3288533-319A-49FF-BD70-F8EB5392E430");
			this.markUnreadMessagesCheckBox.Text = LocString.KeyToString("73A2ECC1-FF85-43B5-A195-CD83A586A54C");
			this.showStateMenuCheckBox.Text = LocString.KeyToString("912A8680-F066-495C-BA6C-321BE7F69AD8");
			this.messagesGroupBox.Text = LocString.KeyToString("66DACE96-C657-4D44-A488-3D8279CC1BA3");
			this.stateGroupBox.Text = LocString.KeyToString("1904224D-786D-46F6-BA93-345D07CFD57B");
			this.useAbbreviationOnTabsCheckBox.Text = LocString.KeyToString("A7B6C408-DB5E-4AF1-84F3-7A83EC755293");
			this.moveToSaveFolderCheckBox.Text = LocString.KeyToString("F3237DF2-AD1B-45C4-9C59-05BBFEDC9C15");
			this.Text = LocString.KeyToString("2BCA46E2-F685-4BF2-A826-8FE68F506BF9");
            this.calculateDocumentForControlCheckBox.Text = LocString.KeyToString("DE591019-9577-4D6F-9B94-19A7C66C0EB1");
			this.eventsButton.Text = LocString.KeyToString("F699E5F5-EAF4-42FE-87BB-76DEC125E9AD");
			this.graphicTabPage.Text = LocString.KeyToString("2E922238-DD0A-4B12-83B7-B2F3E3ECF1CD");
			this.showGripPanelsCheckBox.Text = LocString.KeyToString("5BB0751E-0B65-4F0F-A17D-7595D54DE5DC");
        }

        /// <summary>
        /// Runs once, when the control is first created.
        /// </summary>
        protected override void OnCreateControl()
        {
            // The base handler runs before the captions are localized and the tabs are pruned.
            base.OnCreateControl();

            // Загрузка локализации формы
            this.InitializeLocalization();

            // Сокрытие вкладки с обработкой контрола, если у пользователя нет право на его обработку
            this.SetControlTabVisibility((Telvanor.Configuration.Configuration.Instance.CurrentUser.GetUserRights() & Core.UserRights.CONTROL_DOCUMENTS) > 0);
        }

        /// <summary>
        /// Detaches the measure and messages pages from mainTabControl, leaving only the common,
        /// graphic and languages tabs.
        /// </summary>
        private void RemoveTabsFromControl()
        {
            // TabPages.Remove does nothing if the page is not in the collection.
            this.mainTabControl.TabPages.Remove(this.measureTabPage);
            this.mainTabControl.TabPages.Remove(this.messagesTabPage);
        }

        /// <summary>
        /// Скрывает вкладки, если у пользователя нет прав на обработку контроля
        /// </summary>
        /// <param name="state">Есть права на обработку контроля</param>
        private void SetControlTabVisibility(bool state)
        {
            // A user who has the right keeps every remaining tab. The caller computes the flag
            // with a bitwise AND on CONTROL_DOCUMENTS, so any nonzero result counts as having the
            // right.
            if (state) return;

            // Only the common and languages tabs are removed. The graphic tab, which holds the
            // language list, stays visible.
            this.mainTabControl.TabPages.Remove(this.commonTabPage);
            this.mainTabControl.TabPages.Remove(this.languagesTabPage);
        }

        /// <summary>
        /// Загружает словарь с языков
        /// </summary>
        private void LoadCultures()
        {
            // очистка формы и словаря
            this.languagesComboBox.Items.Clear();
            // Items and dictionary are cleared together so that each combo index added below
            // starts at 0 and matches its dictionary key; stale keys would make Add throw on a
            // duplicate.
            this.culturesDic.Clear();

            // загрузка текущего языка
            string currentCultureInfo = Telvanor.Configuration.Configuration.Instance.GetParameter("Language");

            // открытие папки с локализованными файлами
            DirectoryInfo di = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "Locale"));
            
            // проверка на наличие папки
            if (!di.Exists) return;
            
            // проход по всем файлам .xml для загрузки
            foreach (FileInfo fi in di.GetFiles("*.xml"))
            {
                // The entry shown is the culture's display name when the file name is a culture
                // name. For example, ru-RU.xml gives CultureInfo("ru-RU").DisplayName.
                string cultureName;

                // получение текущей культуры
                try
                {
                    // The file name without its extension is taken as the culture name.
                    CultureInfo ci = new CultureInfo(Path.GetFileNameWithoutExtension(fi.Name));
                    cultureName = ci.DisplayName;
                }
                catch (System.Exception)
                {
                    // If the CultureInfo constructor throws, the raw file name, extension
                    // included, is listed instead, so the file can still be chosen.
                    cultureName = fi.Name;
                }

                // добавление названия в форму
                int idx = this.languagesComboBox.Items.Add(cultureName);

                // добавление соотношения номера элемента списка с языковым файлом
                this.culturesDic.Add(idx, fi.FullName);

                // выбор по умолчанию текущего файла(при отсуствии файла выбор не произойдет)
                if (fi.FullName == currentCultureInfo) this.languagesComboBox.SelectedIndex = idx;
            }
        }
        
        /// <summary>
        /// Сохраняет все параметры из контролов формы в конфиг
        /// </summary>
        protected override void SaveConfig()
        {
            // путь к локализации
            Telvanor.Configuration.Configuration.Instance.SetParameter("Language", this.loadFileControl.Text);

            // выполнить расчет документов, отображенных на контроле
            Telvanor.Configuration.Configuration.Instance.SetUserParameter("CalculateDocumentForControl", this.calculateDocumentForControlCheckBox.Checked);

            // Показывать меню управления для состояний
            Telvanor.Configuration.Configuration.Instance.SetUserParameter("StateMenuStripShow", this.showStateMenuCheckBox.Checked);

            // Called every time SaveConfig runs, whether or not StateMenuStripShow changed.
            FormManager.Instance.MainForm.RefreshButtonsImages();

            // Показывать меню управления для процессов
            if (Telvanor.Configuration.Configuration.Instance.GetBoolParameter("StateMenuStripView", false) != this.showProcessModelMenuCheckBox.Checked)
            {
                // The stored value is compared against the box, using the same false default that
                // LoadConfig uses. It is written and the layouts are refreshed only when the value
                // differs.
                Telvanor.Configuration.Configuration.Instance.SetParameter("StateMenuStripView", this.showProcessModelMenuCheckBox.Checked);

                // Rebuilds the main form's state menu layouts so the new StateMenuStripView value
                // takes effect without a restart.
                FormManager.Instance.MainForm.RefreshStateMenuLayouts();
            }

            // Показывать панели управления с левой стороны окна
            if (Telvanor.Configuration.Configuration.Instance.GetBoolParameter("LeftGripPanelShow", false) != this.showGripPanelsCheckBox.Checked)
            {
                // The comparison above reads LeftGripPanelShow with GetBoolParameter, but the
                // write goes through SetUserParameter.
                Telvanor.Configuration.Configuration.Instance.SetUserParameter("LeftGripPanelShow", this.showGripPanelsCheckBox.Checked);

                // Reapplies the grip style on the main form, and only when the grip-panel setting
                // actually changed.
                FormManager.Instance.MainForm.RefreshGripStyle();
            }

            // Использовать XML-конфигурирование DockPanel Suite
            Telvanor.Configuration.Configuration.Instance.SetParameter("UseXmlConfig", this.xmlConfigurationCheckBox.Checked);
            
            // Время сообщения
            Telvanor.Configuration.Configuration.Instance.SetUserParameter("MessageStripShowTime", this.trafficPreferencePanel.GetSeconds());

            // Использовать автоматическое исправление последовательности
            Telvanor.Configuration.Configuration.Instance.SetParameter("UseAutoSequenceCorrection", this.automaticQuaysCorrectionCheckBox.Checked);

            // Использовать быстрый запросу списка
            Telvanor.Configuration.Configuration.Instance.SetUserParameter("UseFastListQueries", this.useFastListQueriesCheckBox.Checked);

            // Выполнять расчет для управляемых документов
            Telvanor.Configuration.Configuration.Instance.SetUserParameter("ControlDocumentsCalculations", this.applyControlDocumentsCalculationsCheckBox.Checked);

            // Выполнять расчеты для документов, управляемых другими пользователями
            Telvanor.Configuration.Configuration.Instance.SetUserParameter("UsersControlDocumentsCalculations", this.applyControlDocumentsCalculationsOtherUsersCheckBox.Checked);

            // Помечать непрочитанные сообщения
            Telvanor.Configuration.Configuration.Instance.SetUserParameter("MarkUnreadMessages", this.markUnreadMessagesCheckBox.Checked);

            // Помечать принудительно удаленные сообщения
            Telvanor.Configuration.Configuration.Instance.SetUserParameter("MarkLogicallyDeletedMessages", this.markLogicallyDeletedMessagesCheckBox.Checked);

            // Применить фильтр в процессе ввода
            Telvanor.Configuration.Configuration.Instance.SetParameter("ApplyTrafficFilterInInputTime", this.applyTrafficCheckBox.Checked);

            // использовать ToolStrip меню в левой части экрана
            Telvanor.Configuration.Configuration.Instance.SetParameter("UseLeftToolMenu", this.useLeftToolMenuCheckBox.Checked);

            // Сохранение общих данных
            FormManager.Instance.MainForm.SaveMainForm();

            // Сохранение конфигурации
            Telvanor.Configuration.Configuration.Instance.SaveToFile();

            // Загрузка локализации
            LocalizeStringFactory.Instance.SetCurrentLocale(Path.GetFileNameWithoutExtension(Telvanor.Configuration.Configuration.Instance.GetParameter("Language")));

            // Обновление интерфейса
            FormManager.Instance.ReinitLocalization();
        }

        /// <summary>
        /// Загружает все параметры из конфига в контролы формы
        /// </summary>
        protected override void LoadConfig()
        {
            // путь к локализации
            this.loadFileControl.Text = Telvanor.Configuration.Configuration.Instance.GetParameter("Language");

            // двигать pdf в папку сохранения
            this.moveToSaveFolderCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("MovePDFToSaveFolder", false);

            // использовать сокращенные названия на вкладках
            this.useAbbreviationOnTabsCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("UseAbbreviationForTabs", false);

            // проверка настройки на выполнение расчета для определенного документа, находящегося на контроле
            this.calculateDocumentForControlCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("CalculateDocumentForControl", false);

            // Показывать меню управления для процессов
            this.showProcessModelMenuCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("StateMenuStripView", false);

            // Показывать меню управления для состояний
            this.showStateMenuCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("StateMenuStripShow", true);

            // Используется XML-конфигурирование DockPanel Suite
            this.xmlConfigurationCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("UseXmlConfig", true);

            // Показывать панели управления с левой стороны окна
            this.showGripPanelsCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("LeftGripPanelShow", false);

            // Время сообщения
            int value;
            // If the stored text is missing or not an integer, TryParse fails and leaves value at
            // 0. For example, "abc" becomes SetSeconds(0).
            int.TryParse(Telvanor.Configuration.Configuration.Instance.GetParameter("MessageStripShowTime"), out value);
            // SaveConfig reads the seconds back from the panel with GetSeconds.
            this.trafficPreferencePanel.SetSeconds(value);

            // Использовать автоматическое исправление последовательности
            this.automaticQuaysCorrectionCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("UseAutoSequenceCorrection", true);

            // Использовать быстрый запросу списка
            this.useFastListQueriesCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("UseFastListQueries", false);

            // Выполнять расчет для управляемых документов
            this.applyControlDocumentsCalculationsCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("ControlDocumentsCalculations", true);

            // Выполнять расчеты для документов, управляемых другими пользователями                    
            this.applyControlDocumentsCalculationsOtherUsersCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("UsersControlDocumentsCalculations", false);

            // Помечать непрочитанные сообщения
            this.markUnreadMessagesCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("MarkUnreadMessages", false);

            // Помечать принудительно удаленные сообщения
            this.markLogicallyDeletedMessagesCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("MarkLogicallyDeletedMessages", false);

            // использовать ToolStrip меню в левой части экрана
            this.useLeftToolMenuCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("UseLeftToolMenu", false);

            // Применить фильтр в процессе ввода
            this.applyTrafficCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("ApplyTrafficFilterInInputTime", false);
        }

        #region Change values events

        /// <summary>
        /// Writes straight to the configuration rather than waiting for SaveConfig. Because
        /// LoadConfig sets Checked, loading a value that differs from the box's current state fires
        /// this handler and writes back the value just read.
        /// </summary>
        private void useAbbreviationOnTabs_CheckedChanged(object sender, System.EventArgs e)
        {
            // Stored with SetParameter, the same key LoadConfig reads with GetBoolParameter.
            Telvanor.Configuration.Configuration.Instance.SetParameter("UseAbbreviationForTabs", this.useAbbreviationOnTabsCheckBox.Checked);
        }

        /// <summary>
        /// Behaves like the abbreviation handler: the value is written immediately, including when
        /// LoadConfig changes the box.
        /// </summary>
        private void movePDFToSaveFolder_CheckedChanged(object sender, System.EventArgs e)
        {
            // The value persists to the file only if SaveToFile is later called, which SaveConfig
            // does.
            Telvanor.Configuration.Configuration.Instance.SetParameter("MovePDFToSaveFolder", this.moveToSaveFolderCheckBox.Checked);
        }
        #endregion Change values events

        #region Click events

        /// <summary>
        /// Opens the events preferences as a modal dialog and waits for it to close.
        /// </summary>
        private void eventsButton_Click(object sender, System.EventArgs e)
        {
            // Each click creates a new instance of the dialog.
            new Common.Forms.PreferenceForms.EventsPreferenceForm().ShowDialog();
        }

        /// <summary>
        /// Opens the tool strip preferences modally. Nothing on this form is refreshed afterwards.
        /// </summary>
        private void toolStripsButton_Click(object sender, System.EventArgs e)
        {
            // Each click creates a new instance of the dialog.
            new ToolStripsPreferenceForm().ShowDialog();
        }

        /// <summary>
        /// Delegates to CheckUpdate, inherited from BasePreferenceFormWithUpdate.
        /// </summary>
        private void checkUpdateButton_Click(object sender, System.EventArgs e)
        {
            // Runs on the UI thread, inside the click handler.
            this.CheckUpdate();
        }

        #endregion Click events

        #region SelectedIndex events

        /// <summary>
        /// SelectionChangeCommitted fires only on a user choice, not when LoadCultures sets
        /// SelectedIndex in code, so populating the list writes nothing.
        /// </summary>
        private void languagesComboBox_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            // Stores the full path of the chosen xml file. The key always exists because every
            // combo index was added to culturesDic in LoadCultures. SaveConfig separately writes
            // Language from loadFileControl.Text with SetParameter.
            Telvanor.Configuration.Configuration.Instance.SetUserParameter("Language", this.culturesDic[this.languagesComboBox.SelectedIndex]);
        }

        #endregion SelectedIndex events

        /// <summary>
        /// Wired in the constructor after InitializeComponent. It makes useLeftToolMenuCheckBox
        /// depend on applyTrafficCheckBox.
        /// </summary>
        private void applyTrafficCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // The left tool menu option can be edited only while the traffic filter option is
            // checked.
            this.useLeftToolMenuCheckBox.Enabled = this.applyTrafficCheckBox.Checked;
            // CheckedChanged fires only on an actual change. So if LoadConfig loads false into the
            // already unchecked box, this code does not run, and useLeftToolMenuCheckBox keeps its
            // loaded value and stays enabled.
            if (!this.useLeftToolMenuCheckBox.Enabled)
            {
                // Unchecking the traffic filter also clears the left tool menu option, so
                // SaveConfig stores false for UseLeftToolMenu.
                this.useLeftToolMenuCheckBox.Checked = false;
            }
        }

        /// <summary>
        /// Освобождает использованные ресурсы.
        /// </summary>
        /// <param name="disposing">Значение <see langword="true"/>, если управляемые ресурсы должны быть удалены; иначе, <see langword="false"/>.</param>
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit Dispose, not during finalization.
            if (disposing && (components != null))
            {
                // Disposes the components held by the container.
                components.Dispose();
            }
            // The base class then releases the form itself and its child controls.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        // <summary>
        // Требуемый метод для поддержки конструктора &mdash; не изменяйте 
        // содержимое данного метода при помощи редактора кода.
        // </summary>
        private void InitializeComponent()
        {
            this.mainTabControl = new System.Windows.Forms.TabControl();
            this.commonTabPage = new System.Windows.Forms.TabPage();
            this.xmlConfigurationCheckBox = new System.Windows.Forms.CheckBox();
            this.graphicTabPage = new System.Windows.Forms.TabPage();
            this.languagesGroupBox = new System.Windows.Forms.GroupBox();
            this.languagesComboBox = new System.Windows.Forms.ComboBox();
            this.visualGroupBox = new System.Windows.Forms.GroupBox();
            this.toolStripButton = new System.Windows.Forms.Button();
            this.showStateMenuCheckBox = new System.Windows.Forms.CheckBox();
            this.showGripPanelsCheckBox = new System.Windows.Forms.CheckBox();
            this.calculateDocumentForControlCheckBox = new System.Windows.Forms.CheckBox();
            this.groupsGroupBox = new System.Windows.Forms.GroupBox();
            this.eventsButton = new System.Windows.Forms.Button();
            this.useAbbreviationOnTabsCheckBox = new System.Windows.Forms.CheckBox();
            this.moveToSaveFolderCheckBox = new System.Windows.Forms.CheckBox();
            this.languagesTabPage = new System.Windows.Forms.TabPage();
            this.lastUpdateGroupBox = new System.Windows.Forms.GroupBox();
            this.checkUpdateButton = new System.Windows.Forms.Button();
            this.measureTabPage = new System.Windows.Forms.TabPage();
            this.markUnreadMessagesCheckBox = new System.Windows.Forms.CheckBox();
            this.generalCategoryGroupBox = new System.Windows.Forms.GroupBox();
            this.applyControlDocumentsCalculationsOtherUsersCheckBox = new System.Windows.Forms.CheckBox();
            this.applyControlDocumentsCalculationsCheckBox = new System.Windows.Forms.CheckBox();
            this.loadFileControl = new FileLoadControl();
            this.stateGroupBox = new System.Windows.Forms.GroupBox();
            this.useFastListQueriesCheckBox = new System.Windows.Forms.CheckBox();
            this.showProcessModelMenuCheckBox = new System.Windows.Forms.CheckBox();
            this.trafficGroupBox = new System.Windows.Forms.GroupBox();
            this.trafficPreferencePanel = new TrafficPreferencePanel();
            this.messagesTabPage = new System.Windows.Forms.TabPage();
            this.filtersGroupBox = new System.Windows.Forms.GroupBox();
            this.useLeftToolMenuCheckBox = new System.Windows.Forms.CheckBox();
            this.applyTrafficCheckBox = new System.Windows.Forms.CheckBox();
            this.messagesGroupBox = new System.Windows.Forms.GroupBox();
            this.markLogicallyDeletedMessagesCheckBox = new System.Windows.Forms.CheckBox();
            this.automaticQuaysCorrectionCheckBox = new System.Windows.Forms.CheckBox();
            this.containerPanel.SuspendLayout();
            this.mainTabControl.SuspendLayout();
            this.commonTabPage.SuspendLayout();
            this.graphicTabPage.SuspendLayout();
            this.languagesGroupBox.SuspendLayout();
            this.visualGroupBox.SuspendLayout();
            this.groupsGroupBox.SuspendLayout();
            this.languagesTabPage.SuspendLayout();
            this.lastUpdateGroupBox.SuspendLayout();
            this.measureTabPage.SuspendLayout();
            this.generalCategoryGroupBox.SuspendLayout();
            this.stateGroupBox.SuspendLayout();
            this.trafficGroupBox.SuspendLayout();
            this.messagesTabPage.SuspendLayout();
            this.filtersGroupBox.SuspendLayout();
            this.messagesGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // containerPanel
            // 
            this.containerPanel.Controls.Add(this.mainTabControl);
            this.containerPanel.Size = new System.Drawing.Size(494, 342);
            // 
            // mainTabControl
            // 
            this.mainTabControl.Controls.Add(this.commonTabPage);
            this.mainTabControl.Controls.Add(this.graphicTabPage);
            this.mainTabControl.Controls.Add(this.languagesTabPage);
            this.mainTabControl.Controls.Add(this.measureTabPage);
            this.mainTabControl.Controls.Add(this.messagesTabPage);
            this.mainTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTabControl.Location = new System.Drawing.Point(0, 0);
            this.mainTabControl.Name = "mainTabControl";
            this.mainTabControl.SelectedIndex = 0;
            this.mainTabControl.Size = new System.Drawing.Size(494, 342);
            this.mainTabControl.TabIndex = 4;
            // 
            // commonTabPage
            // 
            this.commonTabPage.Controls.Add(this.xmlConfigurationCheckBox);
            this.commonTabPage.Location = new System.Drawing.Point(4, 22);
            this.commonTabPage.Name = "commonTabPage";
            this.commonTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.commonTabPage.Size = new System.Drawing.Size(486, 316);
            this.commonTabPage.TabIndex = 0;
            this.commonTabPage.Text = "Common";
            this.commonTabPage.UseVisualStyleBackColor = true;
            // 
            // xmlConfigurationCheckBox
            // 
            this.xmlConfigurationCheckBox.AutoSize = true;
            this.xmlConfigurationCheckBox.Location = new System.Drawing.Point(8, 6);
            this.xmlConfigurationCheckBox.Name = "xmlConfigurationCheckBox";
            this.xmlConfigurationCheckBox.Size = new System.Drawing.Size(202, 17);
            this.xmlConfigurationCheckBox.TabIndex = 9;
            this.xmlConfigurationCheckBox.Text = "Using a XML-configuration DockPanel Suite";
            this.xmlConfigurationCheckBox.UseVisualStyleBackColor = true;
            // 
            // graphicTabPage
            // 
            this.graphicTabPage.Controls.Add(this.languagesGroupBox);
            this.graphicTabPage.Controls.Add(this.visualGroupBox);
            this.graphicTabPage.Controls.Add(this.groupsGroupBox);
            this.graphicTabPage.Location = new System.Drawing.Point(4, 22);
            this.graphicTabPage.Name = "graphicTabPage";
            this.graphicTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.graphicTabPage.Size = new System.Drawing.Size(486, 316);
            this.graphicTabPage.TabIndex = 1;
            this.graphicTabPage.Text = "Graphic";
            this.graphicTabPage.UseVisualStyleBackColor = true;
            // 
            // languagesGroupBox
            // 
            this.languagesGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.languagesGroupBox.Controls.Add(this.languagesComboBox);
            this.languagesGroupBox.Location = new System.Drawing.Point(8, 236);
            this.languagesGroupBox.Name = "languagesGroupBox";
            this.languagesGroupBox.Size = new System.Drawing.Size(470, 242);
            this.languagesGroupBox.TabIndex = 12;
            this.languagesGroupBox.TabStop = false;
            this.languagesGroupBox.Text = "Languages";
            // 
            // languagesComboBox
            // 
            this.languagesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.languagesComboBox.FormattingEnabled = true;
            this.languagesComboBox.Location = new System.Drawing.Point(6, 19);
            this.languagesComboBox.Name = "languagesComboBox";
            this.languagesComboBox.Size = new System.Drawing.Size(160, 21);
            this.languagesComboBox.TabIndex = 0;
            this.languagesComboBox.SelectionChangeCommitted += new System.EventHandler(this.languagesComboBox_SelectionChangeCommitted);
            // 
            // visualGroupBox
            // 
            this.visualGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.visualGroupBox.Controls.Add(this.toolStripButton);
            this.visualGroupBox.Controls.Add(this.showStateMenuCheckBox);
            this.visualGroupBox.Controls.Add(this.showGripPanelsCheckBox);
            this.visualGroupBox.Controls.Add(this.calculateDocumentForControlCheckBox);
            this.visualGroupBox.Location = new System.Drawing.Point(8, 110);
            this.visualGroupBox.Name = "visualGroupBox";
            this.visualGroupBox.Size = new System.Drawing.Size(470, 120);
            this.visualGroupBox.TabIndex = 11;
            this.visualGroupBox.TabStop = false;
            this.visualGroupBox.Text = "Visual appearance";
            // 
            // toolStripButton
            // 
            this.toolStripButton.Location = new System.Drawing.Point(6, 88);
            this.toolStripButton.Name = "toolStripButton";
            this.toolStripButton.Size = new System.Drawing.Size(160, 23);
            this.toolStripButton.TabIndex = 14;
            this.toolStripButton.Text = "ToolStrips";
            this.toolStripButton.UseVisualStyleBackColor = true;
            this.toolStripButton.Click += new System.EventHandler(this.toolStripsButton_Click);
            // 
            // showStateMenuCheckBox
            // 
            this.showStateMenuCheckBox.AutoSize = true;
            this.showStateMenuCheckBox.Location = new System.Drawing.Point(6, 19);
            this.showStateMenuCheckBox.Name = "showStateMenuCheckBox";
            this.showStateMenuCheckBox.Size = new System.Drawing.Size(110, 17);
            this.showStateMenuCheckBox.TabIndex = 13;
            this.showStateMenuCheckBox.Text = "Show state strip with master documents control menu";
            this.showStateMenuCheckBox.UseVisualStyleBackColor = true;
            // 
            // showGripPanelsCheckBox
            // 
            this.showGripPanelsCheckBox.AutoSize = true;
            this.showGripPanelsCheckBox.Location = new System.Drawing.Point(6, 42);
            this.showGripPanelsCheckBox.Name = "showGripPanelsCheckBox";
            this.showGripPanelsCheckBox.Size = new System.Drawing.Size(119, 17);
            this.showGripPanelsCheckBox.TabIndex = 12;
            this.showGripPanelsCheckBox.Text = "Show grip panels to the left of the window";
            this.showGripPanelsCheckBox.UseVisualStyleBackColor = true;
            // 
            // calculateDocumentForControlCheckBox
            // 
            this.calculateDocumentForControlCheckBox.AutoSize = true;
            this.calculateDocumentForControlCheckBox.Location = new System.Drawing.Point(6, 65);
            this.calculateDocumentForControlCheckBox.Name = "calculateDocumentForControlCheckBox";
            this.calculateDocumentForControlCheckBox.Size = new System.Drawing.Size(354, 17);
            this.calculateDocumentForControlCheckBox.TabIndex = 9;
            this.calculateDocumentForControlCheckBox.Text = "Выполнять расчет для документов на контроле";
            this.calculateDocumentForControlCheckBox.UseVisualStyleBackColor = true;
            // 
            // groupsGroupBox
            // 
            this.groupsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupsGroupBox.Controls.Add(this.eventsButton);
            this.groupsGroupBox.Controls.Add(this.useAbbreviationOnTabsCheckBox);
            this.groupsGroupBox.Controls.Add(this.moveToSaveFolderCheckBox);
            this.groupsGroupBox.Location = new System.Drawing.Point(8, 6);
            this.groupsGroupBox.Name = "groupsGroupBox";
            this.groupsGroupBox.Size = new System.Drawing.Size(470, 98);
            this.groupsGroupBox.TabIndex = 2;
            this.groupsGroupBox.TabStop = false;
            this.groupsGroupBox.Text = "General";
            // 
            // eventsButton
            // 
            this.eventsButton.Location = new System.Drawing.Point(6, 65);
            this.eventsButton.Name = "eventsButton";
            this.eventsButton.Size = new System.Drawing.Size(160, 23);
            this.eventsButton.TabIndex = 2;
            this.eventsButton.Text = "Events";
            this.eventsButton.UseVisualStyleBackColor = true;
            this.eventsButton.Click += new System.EventHandler(this.eventsButton_Click);
            // 
            // useAbbreviationOnTabsCheckBox
            // 
            this.useAbbreviationOnTabsCheckBox.AutoSize = true;
            this.useAbbreviationOnTabsCheckBox.Location = new System.Drawing.Point(6, 19);
            this.useAbbreviationOnTabsCheckBox.Name = "useAbbreviationOnTabsCheckBox";
            this.useAbbreviationOnTabsCheckBox.Size = new System.Drawing.Size(255, 17);
            this.useAbbreviationOnTabsCheckBox.TabIndex = 0;
            this.useAbbreviationOnTabsCheckBox.Text = "Use abbreviation style in tab headers";
            this.useAbbreviationOnTabsCheckBox.UseVisualStyleBackColor = true;
            this.useAbbreviationOnTabsCheckBox.CheckedChanged += new System.EventHandler(this.useAbbreviationOnTabs_CheckedChanged);
            // 
            // moveToSaveFolderCheckBox
            // 
            this.moveToSaveFolderCheckBox.AutoSize = true;
            this.moveToSaveFolderCheckBox.Location = new System.Drawing.Point(6, 42);
            this.moveToSaveFolderCheckBox.Name = "moveToSaveFolderCheckBox";
            this.moveToSaveFolderCheckBox.Size = new System.Drawing.Size(261, 17);
            this.moveToSaveFolderCheckBox.TabIndex = 1;
            this.moveToSaveFolderCheckBox.Text = "Move the opened pdf file to save folder in tab mode";
            this.moveToSaveFolderCheckBox.UseVisualStyleBackColor = true;
            this.moveToSaveFolderCheckBox.CheckedChanged += new System.EventHandler(this.movePDFToSaveFolder_CheckedChanged);
            // 
            // languagesTabPage
            // 
            this.languagesTabPage.Controls.Add(this.lastUpdateGroupBox);
            this.languagesTabPage.Location = new System.Drawing.Point(4, 22);
            this.languagesTabPage.Name = "languagesTabPage";
            this.languagesTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.languagesTabPage.Size = new System.Drawing.Size(486, 316);
            this.languagesTabPage.TabIndex = 3;
            this.languagesTabPage.Text = "Languages";
            this.languagesTabPage.UseVisualStyleBackColor = true;
            // 
            // lastUpdateGroupBox
            // 
            this.lastUpdateGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lastUpdateGroupBox.Controls.Add(this.checkUpdateButton);
            this.lastUpdateGroupBox.Location = new System.Drawing.Point(6, 6);
            this.lastUpdateGroupBox.Name = "lastUpdateGroupBox";
            this.lastUpdateGroupBox.Size = new System.Drawing.Size(474, 58);
            this.lastUpdateGroupBox.TabIndex = 17;
            this.lastUpdateGroupBox.TabStop = false;
            this.lastUpdateGroupBox.Text = "Last update";
            // 
            // checkUpdateButton
            // 
            this.checkUpdateButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkUpdateButton.Location = new System.Drawing.Point(6, 22);
            this.checkUpdateButton.Name = "checkUpdateButton";
            this.checkUpdateButton.Size = new System.Drawing.Size(462, 23);
            this.checkUpdateButton.TabIndex = 2;
            this.checkUpdateButton.Text = "Check for update";
            this.checkUpdateButton.UseVisualStyleBackColor = true;
            this.checkUpdateButton.Click += new System.EventHandler(this.checkUpdateButton_Click);
            // 
            // measureTabPage
            // 
            this.measureTabPage.Controls.Add(this.markUnreadMessagesCheckBox);
            this.measureTabPage.Controls.Add(this.generalCategoryGroupBox);
            this.measureTabPage.Controls.Add(this.loadFileControl);
            this.measureTabPage.Controls.Add(this.stateGroupBox);
            this.measureTabPage.Controls.Add(this.trafficGroupBox);
            this.measureTabPage.Location = new System.Drawing.Point(4, 22);
            this.measureTabPage.Name = "measureTabPage";
            this.measureTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.measureTabPage.Size = new System.Drawing.Size(192, 74);
            this.measureTabPage.TabIndex = 2;
            this.measureTabPage.Text = "Measure";
            this.measureTabPage.UseVisualStyleBackColor = true;
            // 
            // markUnreadMessagesCheckBox
            // 
            this.markUnreadMessagesCheckBox.AutoSize = true;
            this.markUnreadMessagesCheckBox.Location = new System.Drawing.Point(6, 76);
            this.markUnreadMessagesCheckBox.Name = "markUnreadMessagesCheckBox";
            this.markUnreadMessagesCheckBox.Size = new System.Drawing.Size(316, 17);
            this.markUnreadMessagesCheckBox.TabIndex = 13;
            this.markUnreadMessagesCheckBox.Text = "Mark unread messages";
            this.markUnreadMessagesCheckBox.UseVisualStyleBackColor = true;
            // 
            // generalCategoryGroupBox
            // 
            this.generalCategoryGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.generalCategoryGroupBox.Controls.Add(this.applyControlDocumentsCalculationsOtherUsersCheckBox);
            this.generalCategoryGroupBox.Controls.Add(this.applyControlDocumentsCalculationsCheckBox);
            this.generalCategoryGroupBox.Location = new System.Drawing.Point(6, 148);
            this.generalCategoryGroupBox.Name = "generalCategoryGroupBox";
            this.generalCategoryGroupBox.Size = new System.Drawing.Size(180, 63);
            this.generalCategoryGroupBox.TabIndex = 12;
            this.generalCategoryGroupBox.TabStop = false;
            this.generalCategoryGroupBox.Text = "General";
            // 
            // applyControlDocumentsCalculationsOtherUsersCheckBox
            // 
            this.applyControlDocumentsCalculationsOtherUsersCheckBox.AutoSize = true;
            this.applyControlDocumentsCalculationsOtherUsersCheckBox.Location = new System.Drawing.Point(6, 42);
            this.applyControlDocumentsCalculationsOtherUsersCheckBox.Name = "applyControlDocumentsCalculationsOtherUsersCheckBox";
            this.applyControlDocumentsCalculationsOtherUsersCheckBox.Size = new System.Drawing.Size(309, 17);
            this.applyControlDocumentsCalculationsOtherUsersCheckBox.TabIndex = 11;
            this.applyControlDocumentsCalculationsOtherUsersCheckBox.Text = "Apply calculations for documents, controlled by other users.";
            this.applyControlDocumentsCalculationsOtherUsersCheckBox.UseVisualStyleBackColor = true;
            // 
            // applyControlDocumentsCalculationsCheckBox
            // 
            this.applyControlDocumentsCalculationsCheckBox.AutoSize = true;
            this.applyControlDocumentsCalculationsCheckBox.Checked = true;
            this.applyControlDocumentsCalculationsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.applyControlDocumentsCalculationsCheckBox.Location = new System.Drawing.Point(6, 19);
            this.applyControlDocumentsCalculationsCheckBox.Name = "applyControlDocumentsCalculationsCheckBox";
            this.applyControlDocumentsCalculationsCheckBox.Size = new System.Drawing.Size(234, 17);
            this.applyControlDocumentsCalculationsCheckBox.TabIndex = 10;
            this.applyControlDocumentsCalculationsCheckBox.Text = "Apply controlled documents calculations.";
            this.applyControlDocumentsCalculationsCheckBox.UseVisualStyleBackColor = true;
            // 
            // loadFileControl
            // 
            this.loadFileControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.loadFileControl.FileName = string.Empty;
            this.loadFileControl.Filter = "XML|*.xml";
            this.loadFileControl.Location = new System.Drawing.Point(6, 99);
            this.loadFileControl.Name = "loadFileControl";
            this.loadFileControl.Size = new System.Drawing.Size(183, 43);
            this.loadFileControl.TabIndex = 11;
            this.loadFileControl.Title = "Select XML file with locale settings";
            // 
            // stateGroupBox
            // 
            this.stateGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.stateGroupBox.Controls.Add(this.useFastListQueriesCheckBox);
            this.stateGroupBox.Controls.Add(this.showProcessModelMenuCheckBox);
            this.stateGroupBox.Location = new System.Drawing.Point(3, 6);
            this.stateGroupBox.Name = "stateGroupBox";
            this.stateGroupBox.Size = new System.Drawing.Size(183, 64);
            this.stateGroupBox.TabIndex = 6;
            this.stateGroupBox.TabStop = false;
            this.stateGroupBox.Text = "Startup options";
            // 
            // useFastListQueriesCheckBox
            // 
            this.useFastListQueriesCheckBox.AutoSize = true;
            this.useFastListQueriesCheckBox.Location = new System.Drawing.Point(6, 42);
            this.useFastListQueriesCheckBox.Name = "useFastListQueriesCheckBox";
            this.useFastListQueriesCheckBox.Size = new System.Drawing.Size(271, 17);
            this.useFastListQueriesCheckBox.TabIndex = 1;
            this.useFastListQueriesCheckBox.Text = "Use fast queries to the document list";
            this.useFastListQueriesCheckBox.UseVisualStyleBackColor = true;
            // 
            // showProcessModelMenuCheckBox
            // 
            this.showProcessModelMenuCheckBox.AutoSize = true;
            this.showProcessModelMenuCheckBox.Location = new System.Drawing.Point(6, 19);
            this.showProcessModelMenuCheckBox.Name = "showProcessModelMenuCheckBox";
            this.showProcessModelMenuCheckBox.Size = new System.Drawing.Size(147, 17);
            this.showProcessModelMenuCheckBox.TabIndex = 0;
            this.showProcessModelMenuCheckBox.Text = "Show state strip with control menu for process transitions(Clear on NutON)";
            this.showProcessModelMenuCheckBox.UseVisualStyleBackColor = true;
            // 
            // trafficGroupBox
            // 
            this.trafficGroupBox.Controls.Add(this.trafficPreferencePanel);
            this.trafficGroupBox.Location = new System.Drawing.Point(6, 213);
            this.trafficGroupBox.Name = "trafficGroupBox";
            this.trafficGroupBox.Size = new System.Drawing.Size(470, 86);
            this.trafficGroupBox.TabIndex = 14;
            this.trafficGroupBox.TabStop = false;
            this.trafficGroupBox.Text = "Traffic control";
            // 
            // trafficPreferencePanel
            // 
            this.trafficPreferencePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.trafficPreferencePanel.Location = new System.Drawing.Point(3, 16);
            this.trafficPreferencePanel.Name = "trafficPreferencePanel";
            this.trafficPreferencePanel.Size = new System.Drawing.Size(464, 64);
            this.trafficPreferencePanel.TabIndex = 10;
            // 
            // messagesTabPage
            // 
            this.messagesTabPage.Controls.Add(this.filtersGroupBox);
            this.messagesTabPage.Controls.Add(this.messagesGroupBox);
            this.messagesTabPage.Location = new System.Drawing.Point(4, 22);
            this.messagesTabPage.Name = "messagesTabPage";
            this.messagesTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.messagesTabPage.Size = new System.Drawing.Size(192, 74);
            this.messagesTabPage.TabIndex = 5;
            this.messagesTabPage.Text = "Messages";
            this.messagesTabPage.UseVisualStyleBackColor = true;
            // 
            // filtersGroupBox
            // 
            this.filtersGroupBox.Controls.Add(this.useLeftToolMenuCheckBox);
            this.filtersGroupBox.Controls.Add(this.applyTrafficCheckBox);
            this.filtersGroupBox.Location = new System.Drawing.Point(6, 78);
            this.filtersGroupBox.Name = "filtersGroupBox";
            this.filtersGroupBox.Size = new System.Drawing.Size(474, 66);
            this.filtersGroupBox.TabIndex = 16;
            this.filtersGroupBox.TabStop = false;
            this.filtersGroupBox.Text = "Filters";
            // 
            // useLeftToolMenuCheckBox
            // 
            this.useLeftToolMenuCheckBox.AutoSize = true;
            this.useLeftToolMenuCheckBox.Location = new System.Drawing.Point(6, 42);
            this.useLeftToolMenuCheckBox.Name = "useLeftToolMenuCheckBox";
            this.useLeftToolMenuCheckBox.Size = new System.Drawing.Size(364, 17);
            this.useLeftToolMenuCheckBox.TabIndex = 1;
            this.useLeftToolMenuCheckBox.Text = "Use ToolStrip menu in the left part of the screen";
            this.useLeftToolMenuCheckBox.UseVisualStyleBackColor = true;
            // 
            // applyTrafficCheckBox
            // 
            this.applyTrafficCheckBox.AutoSize = true;
            this.applyTrafficCheckBox.Location = new System.Drawing.Point(6, 19);
            this.applyTrafficCheckBox.Name = "applyTrafficCheckBox";
            this.applyTrafficCheckBox.Size = new System.Drawing.Size(316, 17);
            this.applyTrafficCheckBox.TabIndex = 0;
            this.applyTrafficCheckBox.Text = "Apply traffic filter in input time ";
            this.applyTrafficCheckBox.UseVisualStyleBackColor = true;
            // 
            // messagesGroupBox
            // 
            this.messagesGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.messagesGroupBox.Controls.Add(this.markLogicallyDeletedMessagesCheckBox);
            this.messagesGroupBox.Controls.Add(this.automaticQuaysCorrectionCheckBox);
            this.messagesGroupBox.Location = new System.Drawing.Point(6, 6);
            this.messagesGroupBox.Name = "messagesGroupBox";
            this.messagesGroupBox.Size = new System.Drawing.Size(180, 66);
            this.messagesGroupBox.TabIndex = 15;
            this.messagesGroupBox.TabStop = false;
            this.messagesGroupBox.Text = "Message marks";
            // 
            // markLogicallyDeletedMessagesCheckBox
            // 
            this.markLogicallyDeletedMessagesCheckBox.AutoSize = true;
            this.markLogicallyDeletedMessagesCheckBox.Location = new System.Drawing.Point(6, 19);
            this.markLogicallyDeletedMessagesCheckBox.Name = "markLogicallyDeletedMessagesCheckBox";
            this.markLogicallyDeletedMessagesCheckBox.Size = new System.Drawing.Size(421, 17);
            this.markLogicallyDeletedMessagesCheckBox.TabIndex = 0;
            this.markLogicallyDeletedMessagesCheckBox.Text = "Mark Logically Deleted Messages(No Selection On PDF Deletion)";
            this.markLogicallyDeletedMessagesCheckBox.UseVisualStyleBackColor = true;
            // 
            // automaticQuaysCorrectionCheckBox
            // 
            this.automaticQuaysCorrectionCheckBox.AutoSize = true;
            this.automaticQuaysCorrectionCheckBox.Location = new System.Drawing.Point(6, 42);
            this.automaticQuaysCorrectionCheckBox.Name = "automaticQuaysCorrectionCheckBox";
            this.automaticQuaysCorrectionCheckBox.Size = new System.Drawing.Size(193, 17);
            this.automaticQuaysCorrectionCheckBox.TabIndex = 0;
            this.automaticQuaysCorrectionCheckBox.Text = "Use automatic correction of docs sequence to file";
            this.automaticQuaysCorrectionCheckBox.UseVisualStyleBackColor = true;
            // 
            // ConfiguratorPreferenceForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(494, 374);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(500, 400);
            this.Name = "ConfiguratorPreferenceForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Configuration Control";
            this.containerPanel.ResumeLayout(false);
            this.mainTabControl.ResumeLayout(false);
            this.commonTabPage.ResumeLayout(false);
            this.commonTabPage.PerformLayout();
            this.graphicTabPage.ResumeLayout(false);
            this.languagesGroupBox.ResumeLayout(false);
            this.visualGroupBox.ResumeLayout(false);
            this.visualGroupBox.PerformLayout();
            this.groupsGroupBox.ResumeLayout(false);
            this.groupsGroupBox.PerformLayout();
            this.languagesTabPage.ResumeLayout(false);
            this.lastUpdateGroupBox.ResumeLayout(false);
            this.measureTabPage.ResumeLayout(false);
            this.measureTabPage.PerformLayout();
            this.generalCategoryGroupBox.ResumeLayout(false);
            this.generalCategoryGroupBox.PerformLayout();
            this.stateGroupBox.ResumeLayout(false);
            this.stateGroupBox.PerformLayout();
            this.trafficGroupBox.ResumeLayout(false);
            this.messagesTabPage.ResumeLayout(false);
            this.filtersGroupBox.ResumeLayout(false);
            this.filtersGroupBox.PerformLayout();
            this.messagesGroupBox.ResumeLayout(false);
            this.messagesGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Defined with five pages in InitializeComponent. At runtime the measure and messages
        /// pages are removed, and for users without the right the common and languages pages are
        /// removed too.
        /// </summary>
        private System.Windows.Forms.TabControl mainTabControl;
        private System.Windows.Forms.TabPage commonTabPage;
        private System.Windows.Forms.TabPage graphicTabPage;
        private System.Windows.Forms.CheckBox calculateDocumentForControlCheckBox;
        private System.Windows.Forms.CheckBox useAbbreviationOnTabsCheckBox;
        private System.Windows.Forms.CheckBox showGripPanelsCheckBox;
        private System.Windows.Forms.GroupBox groupsGroupBox;
        private System.Windows.Forms.CheckBox showStateMenuCheckBox;
        private System.Windows.Forms.CheckBox moveToSaveFolderCheckBox;
        private System.Windows.Forms.TabPage languagesTabPage;
        private System.Windows.Forms.GroupBox languagesGroupBox;
        /// <summary>
        /// Its item indices are the keys of culturesDic, and the list is filled only by
        /// LoadCultures.
        /// </summary>
        private System.Windows.Forms.ComboBox languagesComboBox;
        /// <summary>
        /// Sits on the detached measure tab. Its Text is still loaded from Language and written
        /// back to Language in SaveConfig, and SaveConfig derives the locale from that value.
        /// </summary>
        private FileLoadControl loadFileControl;
        /// <summary>
        /// Converts MessageStripShowTime to and from seconds through SetSeconds and GetSeconds.
        /// </summary>
        private TrafficPreferencePanel trafficPreferencePanel;
        private System.Windows.Forms.CheckBox showProcessModelMenuCheckBox;
        private System.Windows.Forms.GroupBox lastUpdateGroupBox;
        private System.Windows.Forms.TabPage messagesTabPage;
        private System.Windows.Forms.CheckBox markLogicallyDeletedMessagesCheckBox;
        private System.Windows.Forms.GroupBox filtersGroupBox;
        /// <summary>
        /// Its CheckedChanged handler enables or disables useLeftToolMenuCheckBox and clears it
        /// when disabled.
        /// </summary>
        private System.Windows.Forms.CheckBox applyTrafficCheckBox;
        private System.Windows.Forms.GroupBox visualGroupBox;
        private System.Windows.Forms.CheckBox markUnreadMessagesCheckBox;
        /// <summary>
        /// Enabled only while applyTrafficCheckBox is checked.
        /// </summary>
        private System.Windows.Forms.CheckBox useLeftToolMenuCheckBox;
        private System.Windows.Forms.GroupBox trafficGroupBox;
        private System.Windows.Forms.TabPage measureTabPage;
        private System.Windows.Forms.GroupBox stateGroupBox;
        private System.Windows.Forms.GroupBox messagesGroupBox;
        private System.Windows.Forms.GroupBox generalCategoryGroupBox;
        private System.Windows.Forms.CheckBox automaticQuaysCorrectionCheckBox;
        private System.Windows.Forms.CheckBox useFastListQueriesCheckBox;
        private System.Windows.Forms.CheckBox applyControlDocumentsCalculationsOtherUsersCheckBox;
        private System.Windows.Forms.CheckBox applyControlDocumentsCalculationsCheckBox;
        private System.Windows.Forms.CheckBox xmlConfigurationCheckBox;
        private System.Windows.Forms.Button eventsButton;
        private System.Windows.Forms.Button toolStripButton;
        private System.Windows.Forms.Button checkUpdateButton;
    }
}
