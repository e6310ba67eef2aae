using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Core.Commands;
using Core.Common;
using Core.Managment;
using Core.tree;
using DataManager;
using Engine;
using Engine.Commands;
using Engine.Controls.Common;
using Engine.Sweepers;
using Localization;
using Telvanor.GUI.Common.Forms;
using Telvanor.GUI.Common.Forms.FormManager;
using Telvanor.GUI.Management.Controls.StatusPanel;
using Telvanor.GUI.Management.Forms.Segments;
using WeifenLuo.WinFormsUI.Docking;

namespace Telvanor.GUI.Management.Forms
{
    /// <summary>
    /// Главное окно управления: панель стыковки с формами управления (раскладка Managment), меню
    /// "Файл" (открыть конфигурацию, выход) и "Вид" (показать форму), строка состояния со
    /// счётчиком трафика и состоянием выбранного элемента.
    /// </summary>
    public class MainForm : CustomMainForm
    {
        /// <summary>Параметр настроек: последняя открытая конфигурация.</summary>
        private const string LastConfigurationParameter = "LastConfiguration";

        /// <summary>
        /// Key under which the window bounds are saved to and restored from the application
        /// configuration.
        /// </summary>
        private static readonly Guid ConfigurationID = new Guid("{0D6C5F2E-3A94-4B1C-8E27-5B9A7C4D1E60}");

        /// <summary>
        /// Every form here is registered with FormManager, and the View menu lists them in this
        /// order.
        /// </summary>
        private static readonly DescForm[] ManagmentForms =
        {
            new DescForm { FormGuid = EventsForm.ID, FormType = typeof(EventsForm) },
            new DescForm { FormGuid = ManagmentPartitionsForm.ID, FormType = typeof(ManagmentPartitionsForm) },
            new DescForm { FormGuid = ManagmentPartitionGroupsForm.ID, FormType = typeof(ManagmentPartitionGroupsForm) },
            new DescForm { FormGuid = RelayPartitionGroupsForm.FormId, FormType = typeof(RelayPartitionGroupsForm) },
            new DescForm { FormGuid = ExtinguisherZoneForm.ID, FormType = typeof(ExtinguisherZoneForm) },
            new DescForm { FormGuid = NavigationTree.NavigationTree.ID, FormType = typeof(NavigationTree.NavigationTree) },
            new DescForm { FormGuid = SegmentsForm.ID, FormType = typeof(SegmentsForm) },
            new DescForm { FormGuid = LegendForm.ID, FormType = typeof(LegendForm) },
        };

        private DockPanel dockPanel;
        private MenuStrip menuStrip;
        private ToolStripMenuItem fileMenu;
        private ToolStripMenuItem openMenuItem;
        private ToolStripMenuItem exitMenuItem;
        private ToolStripMenuItem viewMenu;
        private ToolStripMenuItem resetLayoutMenuItem;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel conditionLabel;
        private ToolStripStatusLabel readingLabel;
        private ToolStripTrafficCounter trafficCounter;

        /// <summary>Конфигурация, которую открыть при запуске (иначе — последняя из настроек).</summary>
        public string ConfigurationToOpen { get; set; }

        public MainForm()
        {
            InitializeComponent();
            Name = CommonConstants.MAIN_WINDOW_FORM;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Handlers are wired before any configuration is opened, so the first condition
            // updates and traffic events reach the status strip.
            Sweeper.Instance.SetOwnerControl(this);
            var eventManager = ApplicationManager.Instance.GetEventManager();
            eventManager.SetManagmentConditionItem = ShowCondition;
            eventManager.ReDrawManagmentConditionItem = ShowCondition;
            trafficCounter.RegisterInHWEventManager(ApplicationManager.Instance.GetHardwareEventManager());

            // Window bounds are restored before the forms are docked.
            LoadConfiguration(Telvanor.Configuration.Configuration.Instance.Load(ConfigurationID));

            // формы читают систему из модели при создании: до открытия конфигурации модель пуста
            var model = (DataModel)ApplicationManager.Instance.GetDataModel();
            if (model.GetRootNode() == null)
                model.NewProject(Core.tree.TreeBuilders.BuilderTypeEnum.MshsSystemTreeBuilder);

            // Forms must be registered before Initialize and SetLayout. BuildViewMenu reads their
            // descriptors, so it comes last.
            FormManager.Instance.RegisterForms(ManagmentForms);
            FormManager.Instance.Initialize(dockPanel, this);
            FormManager.Instance.SetLayout(FormLayout.Managment);
            BuildViewMenu();

            // An explicit ConfigurationToOpen wins over the remembered file. A missing or
            // nonexistent file is skipped silently.
            string fileName = ConfigurationToOpen
                ?? Telvanor.Configuration.Configuration.Instance.GetParameter(LastConfigurationParameter);
            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                OpenConfiguration(fileName);
        }

        /// <summary>
        /// Открыть конфигурацию, сохранённую конфигуратором: модель строится из файла, свиперы
        /// заполняют панели управления, читатели состояния начинают опрос сегментов.
        /// </summary>
        public void OpenConfiguration(string fileName)
        {
            var manager = ApplicationManager.Instance;
            var model = (DataModel)manager.GetDataModel();
            // опрос останавливается, только когда файл — конфигурация и модель очищается для него
            Action stop = manager.GetEventStartupManager().Stop;
            // The handler is detached whether or not loading succeeded, so later loads do not stop
            // polling through a stale subscription.
            model.BeforeLoadProject += stop;
            bool loaded = model.LoadProject(fileName, manager.ManagmentInfo);
            model.BeforeLoadProject -= stop;
            // On failure the model is not marked Ready, and the file is not remembered.
            if (!loaded)
            {
                Core.MessageBox.Show(string.Format(LocString.KeyToString("MESSAGE_OPEN_FAILED"), fileName), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // вход пользователя конфигурации: окно авторизации (до трёх попыток)
            var autorisation = new Autorisation();
            autorisation.ProcessCommand(new[] { new PairGuids(model.GetRootNode().Guid, Guid.Empty) }, autorisation.GetParametrs());
            // If authorization fails, the file stays loaded but the model is not Ready, it is not
            // saved as the last configuration, and polling is not started.
            if (!(autorisation.GetResult() is OkResult))
                return;
            // восстановленная модель готова (Ready): свиперы и панели управления заполняются
            model.SetState(this, DataModelStatus.Ready);
            model.RebuildTree(this);

            // A file is remembered only after it loaded and authorization succeeded.
            Telvanor.Configuration.Configuration.Instance.SetParameter(LastConfigurationParameter, fileName);
            Text = string.Format("{0} - {1}", LocString.KeyToString("Management"), Path.GetFileName(fileName));

            var segments = manager.GetDataController().GetSegments(this, Guid.Empty).Select(s => s.Guid).ToList();
            manager.GetEventStartupManager().Start(segments);
            // счётчик трафика в строке состояния (её окно показано) показывает первый опрашиваемый сегмент
            if (IsHandleCreated)
                Engine.Managment.ItemSelector.Instance.OnTrafficSegmentSelected(this, segments, false);
            RefreshActionsStatus();
        }

        private void ShowCondition(object statusObject)
        {
            var status = statusObject as BaseProxy;
            // May be called from non-UI threads, so the call is marshalled to the form's thread. A
            // null or non-BaseProxy object clears the label.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<object>(ShowCondition), statusObject);
                return;
            }
            // Trim drops the separating space when the title or the description is empty.
            conditionLabel.Text = status == null ? string.Empty : string.Format("{0} {1}", status.Title, status.Description).Trim();
        }

        /// <summary>
        /// Each item is inserted just before resetLayoutMenuItem, so the forms keep their
        /// ManagmentForms order and the separator ends up between them and the reset item. Forms
        /// without a descriptor get no item. The Guid in Tag is what later refresh methods use to
        /// find the form.
        /// </summary>
        private void BuildViewMenu()
        {
            foreach (var description in ManagmentForms)
            {
                var formDescription = FormManager.Instance.GetFormDescriptor(description.FormGuid);
                if (formDescription == null)
                    continue;
                var formId = description.FormGuid;
                var item = new ToolStripMenuItem(formDescription.GetForm().Text) { Tag = formId };
                item.Click += (s, e) => FormManager.Instance.ShowForm(formId);
                viewMenu.DropDownItems.Insert(viewMenu.DropDownItems.IndexOf(resetLayoutMenuItem), item);
            }
            viewMenu.DropDownItems.Insert(viewMenu.DropDownItems.IndexOf(resetLayoutMenuItem), new ToolStripSeparator());
            // Check marks are recomputed every time the menu opens.
            viewMenu.DropDownOpening += (s, e) => RefreshStateMenuLayouts();
        }

        private void OpenMenuItemClick(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = LocString.KeyToString("ConfigurationFileFilter") })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    OpenConfiguration(dialog.FileName);
            }
        }

        private void ResetLayoutMenuItemClick(object sender, EventArgs e)
        {
            FormManager.Instance.RestoreDefaultLayout(FormLayout.Managment);
            FormManager.Instance.ResetLayout(FormLayout.Managment);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Polling is stopped before the layout and settings are written.
            ApplicationManager.Instance.GetEventStartupManager().Stop();
            SaveMainForm();
            base.OnFormClosing(e);
        }

        #region CustomMainForm

        public override XmlNode SaveConfiguration(XmlDocument mainXmlDocument)
        {
            XmlElement node = mainXmlDocument.CreateElement("MainForm");
            // When the window is maximized or minimized, RestoreBounds is saved, so the next start
            // gets the normal-size rectangle and not the screen-filling one.
            var bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            node.SetAttribute("Left", bounds.Left.ToString());
            node.SetAttribute("Top", bounds.Top.ToString());
            node.SetAttribute("Width", bounds.Width.ToString());
            node.SetAttribute("Height", bounds.Height.ToString());
            node.SetAttribute("Maximized", (WindowState == FormWindowState.Maximized).ToString());
            return node;
        }

        public override void LoadConfiguration(XmlNode xmlConfiguration)
        {
            var node = xmlConfiguration as XmlElement;
            if (node == null)
                return;
            int left, top, width, height;
            bool maximized;
            // Bounds are applied only if all four values parse. Manual start position is required,
            // otherwise the designer's CenterScreen would move the window.
            if (int.TryParse(node.GetAttribute("Left"), out left) && int.TryParse(node.GetAttribute("Top"), out top)
                && int.TryParse(node.GetAttribute("Width"), out width) && int.TryParse(node.GetAttribute("Height"), out height))
            {
                StartPosition = FormStartPosition.Manual;
                Bounds = new System.Drawing.Rectangle(left, top, width, height);
            }
            // Maximize is applied after Bounds, so restoring the window returns it to the saved
            // rectangle.
            if (bool.TryParse(node.GetAttribute("Maximized"), out maximized) && maximized)
                WindowState = FormWindowState.Maximized;
        }

        /// <summary>Подписи пунктов меню форм — по текущим заголовкам форм (после смены языка).</summary>
        public override void RefreshButtonsImages()
        {
            foreach (ToolStripItem item in viewMenu.DropDownItems)
            {
                // Separators and the reset item carry no Guid tag and are skipped.
                if (!(item.Tag is Guid))
                    continue;
                var description = FormManager.Instance.GetFormDescriptor((Guid)item.Tag);
                if (description != null)
                    item.Text = description.GetForm().Text;
            }
        }

        /// <summary>Отметки в меню "Вид": какие формы показаны.</summary>
        public override void RefreshStateMenuLayouts()
        {
            foreach (ToolStripItem item in viewMenu.DropDownItems)
            {
                var menuItem = item as ToolStripMenuItem;
                if (menuItem == null || !(menuItem.Tag is Guid))
                    continue;
                var description = FormManager.Instance.GetFormDescriptor((Guid)menuItem.Tag);
                menuItem.Checked = description != null && description.Visible;
            }
        }

        /// <summary>Захват для перетаскивания у меню и строки состояния — по настройке ShowMenuText.</summary>
        public override void RefreshGripStyle()
        {
            bool grip = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("ShowMenuText", false);
            menuStrip.GripStyle = grip ? ToolStripGripStyle.Visible : ToolStripGripStyle.Hidden;
            statusStrip.SizingGrip = grip;
        }

        /// <summary>Сколько сегментов опрашивается сейчас (строка состояния).</summary>
        public override void RefreshActionsStatus()
        {
            var startupManager = ApplicationManager.Instance.GetEventStartupManager();
            // Counts the connection states whose segment is currently started.
            int reading = startupManager.GetConnectionStates().Count(state => startupManager.IsStarted(state.Key));
            readingLabel.Text = string.Format(LocString.KeyToString("Опрос сегментов: {0}"), reading);
        }

        /// <summary>Сохраняет положение окна, раскладку форм и настройки.</summary>
        public override void SaveMainForm()
        {
            var configuration = Telvanor.Configuration.Configuration.Instance;
            // The main-form node and the form positions go into the configuration first.
            // SaveToFile comes last so the file contains both.
            configuration.Save(ConfigurationID, SaveConfiguration(configuration.MainDocument));
            FormManager.Instance.SaveWindowsPosition();
            configuration.SaveToFile();
        }

        #endregion

        private void InitializeComponent()
        {
            dockPanel = new DockPanel();
            menuStrip = new MenuStrip();
            fileMenu = new ToolStripMenuItem();
            openMenuItem = new ToolStripMenuItem();
            exitMenuItem = new ToolStripMenuItem();
            viewMenu = new ToolStripMenuItem();
            resetLayoutMenuItem = new ToolStripMenuItem();
            statusStrip = new StatusStrip();
            conditionLabel = new ToolStripStatusLabel();
            readingLabel = new ToolStripStatusLabel();
            trafficCounter = new ToolStripTrafficCounter();
            SuspendLayout();
            // 
            // menuStrip
            // 
            menuStrip.Items.AddRange(new ToolStripItem[] { fileMenu, viewMenu });
            menuStrip.Name = "menuStrip";
            fileMenu.DropDownItems.AddRange(new ToolStripItem[] { openMenuItem, new ToolStripSeparator(), exitMenuItem });
            fileMenu.Name = "fileMenu";
            fileMenu.Text = LocString.KeyToString("Файл");
            openMenuItem.Name = "openMenuItem";
            openMenuItem.Text = LocString.KeyToString("Открыть конфигурацию...");
            openMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O;
            openMenuItem.Click += OpenMenuItemClick;
            exitMenuItem.Name = "exitMenuItem";
            exitMenuItem.Text = LocString.KeyToString("Выход");
            exitMenuItem.Click += (s, e) => Close();
            viewMenu.DropDownItems.Add(resetLayoutMenuItem);
            viewMenu.Name = "viewMenu";
            viewMenu.Text = LocString.KeyToString("Вид");
            resetLayoutMenuItem.Name = "resetLayoutMenuItem";
            resetLayoutMenuItem.Text = LocString.KeyToString("Восстановить раскладку");
            resetLayoutMenuItem.Click += ResetLayoutMenuItemClick;
            // 
            // statusStrip
            // 
            statusStrip.Items.AddRange(new ToolStripItem[] { conditionLabel, readingLabel, trafficCounter });
            statusStrip.Name = "statusStrip";
            conditionLabel.Name = "conditionLabel";
            conditionLabel.Spring = true;
            conditionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            readingLabel.Name = "readingLabel";
            trafficCounter.Name = "trafficCounter";
            // 
            // dockPanel
            // 
            dockPanel.Dock = DockStyle.Fill;
            dockPanel.Name = "dockPanel";
            // 
            // MainForm
            // 
            ClientSize = new System.Drawing.Size(1024, 740);
            Controls.Add(dockPanel);
            Controls.Add(statusStrip);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;
            IsMdiContainer = false;
            Text = LocString.KeyToString("Management");
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
