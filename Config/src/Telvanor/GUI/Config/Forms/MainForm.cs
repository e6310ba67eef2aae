using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Core.Common;
using Core.Controls;
using Core.tree.TreeBuilders;
using Engine;
using Engine.Controls.Common;
using Localization;
using Telvanor.GUI.Common.Controls.StatusPanel;
using Telvanor.GUI.Common.Dialogs;
using Telvanor.GUI.Common.Forms;
using Telvanor.GUI.Common.Forms.FormManager;
using Telvanor.GUI.Config.Dialogs;
using Telvanor.GUI.Config.Forms.PreferenceForms;
using WeifenLuo.WinFormsUI.Docking;

namespace Telvanor.GUI.Config.Forms
{
    /// <summary>
    /// Главное окно конфигуратора: панель пристыкованных форм, меню файла, настроек, расположений
    /// окон и справки, строка состояния
    /// </summary>
    public class MainForm : CustomMainForm
    {
        /// <summary>Ключ, под которым настройки хранят положение главного окна</summary>
        private static readonly Guid SettingsID = new Guid("3d0f6a52-8c47-4b1e-9e36-51f2c7a0d8b4");

        private const string FileFilter = "Telvanor configuration (*.xml)|*.xml|All files (*.*)|*.*";

        private DockPanel dockPanel;
        private MenuStrip mainMenu;
        private ToolStrip toolStrip;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel fileStatusLabel;
        private ToolStripEventsStatus eventsStatus;
        private ToolStripMenuItem fileMenu, newItem, openItem, saveItem, saveAsItem, exitItem, exportHtmlItem, exportXmlItem, importItem;
        private ToolStripMenuItem viewMenu, statisticsItem, layoutItem, verticalLayoutItem, resetLayoutItem, restoreLayoutItem, saveLayoutItem;
        private ToolStripMenuItem toolsMenu, preferencesItem, programPreferencesItem;
        private ToolStripMenuItem helpMenu, aboutItem;
        private ToolStripButton newButton, openButton, saveButton;

        private string fileName;

        public MainForm()
        {
            InitializeComponent();

            DataController controller = ApplicationManager.Instance.GetDataController();
            ApplicationManager.Instance.GetEventManager().ActivatePropertiesForm = ShowConfigurationForm;

            // The forms are registered before the layout is set and the configurator form is
            // fetched below.
            FormManager.Instance.RegisterForms(new[]
            {
                new DescForm { FormGuid = FormCollector.ID, FormType = typeof(FormCollector) },
                new DescForm { FormGuid = TreeForm.ID, FormType = typeof(TreeForm) },
                new DescForm { FormGuid = Statistics.ID, FormType = typeof(Statistics) },
                new DescForm { FormGuid = BaseConfigurationForm.ID, FormType = typeof(BaseConfigurationForm) },
            });
            FormManager.Instance.Initialize(dockPanel, this);
            FormManager.Instance.SetLayout(FormLayout.Configuration);
            LowEventManager.Instance.RegisterConfiguratorForm(FormManager.Instance.GetConfiguratorForm());

            eventsStatus.RegisterInHWEventManager(ApplicationManager.Instance.GetHardwareEventManager());

            // Applied in the constructor, before the window is first shown, so the saved bounds
            // take effect on first display.
            LoadConfiguration(Telvanor.Configuration.Configuration.Instance.Load(SettingsID));
            RefreshGripStyle();     // и подписи кнопок, и строка состояния
            Localize();
            RefreshActionsStatus();
            LocalizeStringFactory.Instance.LocalizationChanged += (sender, e) => Localize();
            // новая или открытая конфигурация входит своим пользователем: окно и язык - по его настройкам
            Telvanor.Configuration.Configuration.Instance.ChangeUser += (sender, e) =>
            {
                // Order: language first, then the user's layouts are reloaded and the current one
                // reapplied, then the toolbar look follows that user's settings.
                Program.SetLanguage();
                FormManager.Instance.ReloadLayouts();
                FormManager.Instance.ResetLayout(FormManager.Instance.CurrentLayout);
                RefreshGripStyle();
            };
        }

        private void Localize()
        {
            // The title shows only the file name; the status line shows the full path.
            Text = LocString.KeyToString("CONFIGURATOR_TITLE") + (string.IsNullOrEmpty(fileName) ? string.Empty : " - " + Path.GetFileName(fileName));
            fileMenu.Text = LocString.KeyToString("MENU_FILE");
            // The menu item, the toolbar button and its tooltip share one text.
            newItem.Text = newButton.Text = newButton.ToolTipText = LocString.KeyToString("MENU_FILE_NEW");
            openItem.Text = openButton.Text = openButton.ToolTipText = LocString.KeyToString("MENU_FILE_OPEN");
            saveItem.Text = saveButton.Text = saveButton.ToolTipText = LocString.KeyToString("MENU_FILE_SAVE");
            saveAsItem.Text = LocString.KeyToString("MENU_FILE_SAVE_AS");
            exportHtmlItem.Text = LocString.KeyToString("MENU_FILE_EXPORT_HTML");
            exportXmlItem.Text = LocString.KeyToString("MENU_FILE_EXPORT_XML");
            importItem.Text = LocString.KeyToString("MENU_FILE_IMPORT_SEGMENT");
            exitItem.Text = LocString.KeyToString("MENU_FILE_EXIT");
            viewMenu.Text = LocString.KeyToString("MENU_VIEW");
            statisticsItem.Text = LocString.KeyToString("FORM_TITLE_STATISTICS");
            layoutItem.Text = LocString.KeyToString("MENU_LAYOUT_HORIZONTAL");
            verticalLayoutItem.Text = LocString.KeyToString("MENU_LAYOUT_VERTICAL");
            resetLayoutItem.Text = LocString.KeyToString("MENU_LAYOUT_RESET");
            restoreLayoutItem.Text = LocString.KeyToString("MENU_LAYOUT_RESTORE");
            saveLayoutItem.Text = LocString.KeyToString("MENU_LAYOUT_SAVE");
            toolsMenu.Text = LocString.KeyToString("MENU_TOOLS");
            preferencesItem.Text = LocString.KeyToString("MENU_TOOLS_PREFERENCES");
            programPreferencesItem.Text = LocString.KeyToString("MENU_TOOLS_PROGRAM_PREFERENCES");
            helpMenu.Text = LocString.KeyToString("MENU_HELP");
            aboutItem.Text = LocString.KeyToString("MENU_HELP_ABOUT");
            fileStatusLabel.Text = string.IsNullOrEmpty(fileName) ? LocString.KeyToString("STATUS_NO_FILE") : fileName;
        }

        private static void ShowConfigurationForm()
        {
            FormManager.Instance.ShowForm(BaseConfigurationForm.ID);
        }

        #region File

        private void NewItem_Click(object sender, EventArgs e)
        {
            using (var dialog = new SystemSelectDialog())
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                DataController controller = ApplicationManager.Instance.GetDataController();
                controller.NewProject(dialog.SystemType, ApplicationType.Configurator);
                controller.ApplyProject(ApplicationType.Configurator);
            }
            // Reached only after OK; a new project has no file, so the title and status show none
            // and the next Save asks for a path.
            SetFileName(null);
        }

        private void OpenItem_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = FileFilter })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                DataController controller = ApplicationManager.Instance.GetDataController();
                // On failure the file name, title and status line are left unchanged.
                if (!controller.LoadProject(dialog.FileName, ApplicationManager.Instance.ManagmentInfo))
                {
                    Core.MessageBox.Show(string.Format(LocString.KeyToString("MESSAGE_OPEN_FAILED"), dialog.FileName), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                controller.ApplyProject(ApplicationType.Configurator);
                SetFileName(dialog.FileName);
            }
        }

        private void SaveItem_Click(object sender, EventArgs e)
        {
            // Without a file name Save acts as Save As, so a new project is asked for a path
            // first.
            if (string.IsNullOrEmpty(fileName))
            {
                SaveAsItem_Click(sender, e);
                return;
            }
            ApplicationManager.Instance.GetDataController().SaveProject(fileName, ApplicationManager.Instance.ManagmentInfo);
        }

        private void SaveAsItem_Click(object sender, EventArgs e)
        {
            // Prefills the dialog with the current path; for a new project the name is null and
            // the box starts empty.
            using (var dialog = new SaveFileDialog { Filter = FileFilter, FileName = fileName })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                ApplicationManager.Instance.GetDataController().SaveProject(dialog.FileName, ApplicationManager.Instance.ManagmentInfo);
                SetFileName(dialog.FileName);
            }
        }

        /// <summary>Экспорт устройств: HTML (таблица устройств) или XML (и описание ключей "имя_info.html")</summary>
        private void ExportItem_Click(object sender, EventArgs e)
        {
            // One handler serves both export items; any sender other than exportHtmlItem exports
            // XML.
            bool html = sender == exportHtmlItem;
            using (var dialog = new SaveFileDialog { Filter = html ? "HTML (*.html)|*.html" : "XML (*.xml)|*.xml" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                // Export errors are shown as a message instead of ending the application;
                // ProcessCommand gets an empty id array.
                try
                {
                    (html ? (Core.Commands.BaseCommand)new Engine.Commands.Export.HtmlExport.ExportCommand(dialog.FileName)
                        : new Engine.Commands.Export.XmlExport.ExportCommand(dialog.FileName)).ProcessCommand(new PairGuids[0], null);
                }
                catch (Exception ex)
                {
                    Core.MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>Импорт сегментов из файла конфигурации в систему текущей конфигурации</summary>
        private void ImportItem_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = FileFilter })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                DataController controller = ApplicationManager.Instance.GetDataController();
                // Without a loaded configuration there is no system node to import into, so the
                // chosen file is ignored.
                if (controller.GetRootNode(this) == null)
                    return;
                bool drop;
                var segments = controller.ImportSegment(dialog.FileName, controller.GetSystemTreeNode().Guid, ApplicationType.Configurator, out drop);
                // Null means nothing was imported; the tree is then not rebuilt.
                if (segments == null)
                    return;
                // With drop set, every imported segment loses its programmed state before the tree
                // is rebuilt.
                if (drop)
                    segments.ForEach(segment => segment.DropProgrammedForWholeSegment());
                controller.RebuildTree(this);
            }
        }

        private void SetFileName(string name)
        {
            // Every file name change goes through here so the title, status line and save controls
            // stay in step.
            fileName = name;
            Localize();
            RefreshActionsStatus();
        }

        #endregion

        #region View, tools, help

        private void StatisticsItem_Click(object sender, EventArgs e)
        {
            FormManager.Instance.ShowForm(Statistics.ID);
        }

        private void LayoutItem_Click(object sender, EventArgs e)
        {
            // Any sender other than the vertical item selects the horizontal layout.
            FormManager.Instance.SetLayout(sender == verticalLayoutItem ? FormLayout.ConfigurationVertical : FormLayout.Configuration);
        }

        private void ResetLayoutItem_Click(object sender, EventArgs e)
        {
            FormManager.Instance.ResetLayout(FormManager.Instance.CurrentLayout);
        }

        private void RestoreLayoutItem_Click(object sender, EventArgs e)
        {
            // The default is restored first; ResetLayout then reapplies the current layout to the
            // windows.
            FormManager.Instance.RestoreDefaultLayout(FormManager.Instance.CurrentLayout);
            FormManager.Instance.ResetLayout(FormManager.Instance.CurrentLayout);
        }

        private void SaveLayoutItem_Click(object sender, EventArgs e)
        {
            // Window positions are gathered before the settings file is written, or the file would
            // keep the old ones.
            FormManager.Instance.SaveWindowsPosition();
            Telvanor.Configuration.Configuration.Instance.SaveToFile();
        }

        private void PreferencesItem_Click(object sender, EventArgs e)
        {
            using (Form form = sender == programPreferencesItem ? (Form)new PreferenceForm() : new ConfiguratorPreferenceForm())
                form.ShowDialog(this);
        }

        private void AboutItem_Click(object sender, EventArgs e)
        {
            using (var about = new AboutBox())
                about.ShowDialog(this);
        }

        #endregion

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The base handler may cancel closing; settings are saved only when the form really
            // closes.
            base.OnFormClosing(e);
            if (e.Cancel)
                return;
            // Order matters: dock positions and main window bounds go into the settings before
            // SaveToFile writes them out.
            FormManager.Instance.SaveWindowsPosition();
            SaveMainForm();
            Telvanor.Configuration.Configuration.Instance.SaveToFile();
        }

        #region CustomMainForm

        public override XmlNode SaveConfiguration(XmlDocument mainXmlDocument)
        {
            XmlElement node = mainXmlDocument.CreateElement("MainForm");
            // While maximized or minimized, Bounds is the current screen rectangle; RestoreBounds
            // keeps the normal-state one, so un-maximizing after the next start returns to the old
            // size.
            Rectangle bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            // Written as "x,y,width,height", e.g. "120,80,1100,750"; LoadConfiguration accepts
            // exactly four integers back.
            node.SetAttribute("Bounds", string.Format("{0},{1},{2},{3}", bounds.X, bounds.Y, bounds.Width, bounds.Height));
            node.SetAttribute("Maximized", (WindowState == FormWindowState.Maximized).ToString());
            // An XmlDocument holds only one root element, so each call needs a fresh document, as
            // SaveMainForm gives it.
            mainXmlDocument.AppendChild(node);
            return node;
        }

        public override void LoadConfiguration(XmlNode xmlConfiguration)
        {
            // Accepts the whole document saved by SaveMainForm or a bare element; any other node,
            // or null, keeps the designer position.
            var node = xmlConfiguration is XmlDocument ? ((XmlDocument)xmlConfiguration).DocumentElement : xmlConfiguration as XmlElement;
            if (node == null)
                return;
            string[] parts = node.GetAttribute("Bounds").Split(',');
            int x, y, width, height;
            // A missing or malformed part keeps the designer size and centring; the Maximized flag
            // below is still applied.
            if (parts.Length == 4 && int.TryParse(parts[0], out x) && int.TryParse(parts[1], out y) &&
                int.TryParse(parts[2], out width) && int.TryParse(parts[3], out height))
            {
                // Manual is needed for the restored Bounds to stand; with the designer's
                // CenterScreen the form is re-centred when first shown.
                StartPosition = FormStartPosition.Manual;
                Bounds = new Rectangle(x, y, width, height);
            }
            // Compared with bool.TrueString, the exact text bool.ToString writes in
            // SaveConfiguration.
            if (node.GetAttribute("Maximized") == bool.TrueString)
                WindowState = FormWindowState.Maximized;
        }

        public override void SaveMainForm()
        {
            // документом: настройки хранят его целиком (у узла сохранилось бы только содержимое, без атрибутов окна)
            var document = new XmlDocument();
            SaveConfiguration(document);
            Telvanor.Configuration.Configuration.Instance.Save(SettingsID, document);
        }

        /// <summary>Подписи кнопок панели инструментов - по настройке "ShowMenuText", и строка состояния</summary>
        public override void RefreshButtonsImages()
        {
            // Without the setting the buttons show images only.
            bool showText = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("ShowMenuText", false);
            foreach (ToolStripItem item in toolStrip.Items)
                item.DisplayStyle = showText ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
            newButton.Image = GetIcon("New");
            openButton.Image = GetIcon("Open");
            saveButton.Image = GetIcon("Save");
            // настройки конфигуратора пишут "StateMenuStripShow" и зовут этот метод
            RefreshStateMenuLayouts();
        }

        private static Image GetIcon(string key)
        {
            // A missing icon becomes a blank 16x16 bitmap, so the button keeps an image of the
            // usual size.
            return ApplicationManager.Instance.GetResourceManager().GetIcon(key) ?? new Bitmap(16, 16);
        }

        /// <summary>Строка состояния - по настройке "StateMenuStripShow"</summary>
        public override void RefreshStateMenuLayouts()
        {
            // The status strip stays visible unless the setting is explicitly false.
            statusStrip.Visible = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("StateMenuStripShow", true);
        }

        /// <summary>Захваты панелей - по настройке "LeftGripPanelShow", и подписи кнопок</summary>
        public override void RefreshGripStyle()
        {
            bool grip = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("LeftGripPanelShow", false);
            toolStrip.GripStyle = grip ? ToolStripGripStyle.Visible : ToolStripGripStyle.Hidden;
            mainMenu.GripStyle = toolStrip.GripStyle;
            // настройки программы пишут "ShowMenuText" и зовут этот метод
            RefreshButtonsImages();
        }

        /// <summary>Сохранить доступно, когда в модели есть конфигурация</summary>
        public override void RefreshActionsStatus()
        {
            // Only the three save controls follow the root node; New, Open and the other items are
            // never disabled here.
            bool hasProject = ApplicationManager.Instance.GetDataController().GetRootNode(this) != null;
            saveItem.Enabled = saveAsItem.Enabled = saveButton.Enabled = hasProject;
        }

        #endregion

        private void InitializeComponent()
        {
            dockPanel = new DockPanel();
            mainMenu = new MenuStrip();
            toolStrip = new ToolStrip();
            statusStrip = new StatusStrip();
            fileStatusLabel = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
            eventsStatus = new ToolStripEventsStatus();

            newItem = new ToolStripMenuItem("New", null, NewItem_Click, Keys.Control | Keys.N);
            openItem = new ToolStripMenuItem("Open", null, OpenItem_Click, Keys.Control | Keys.O);
            saveItem = new ToolStripMenuItem("Save", null, SaveItem_Click, Keys.Control | Keys.S);
            saveAsItem = new ToolStripMenuItem("Save as", null, SaveAsItem_Click);
            exportHtmlItem = new ToolStripMenuItem("Export to HTML", null, ExportItem_Click);
            exportXmlItem = new ToolStripMenuItem("Export to XML", null, ExportItem_Click);
            importItem = new ToolStripMenuItem("Import segment", null, ImportItem_Click);
            exitItem = new ToolStripMenuItem("Exit", null, (sender, e) => Close());
            fileMenu = new ToolStripMenuItem("File", null, newItem, openItem, saveItem, saveAsItem, new ToolStripSeparator(),
                exportHtmlItem, exportXmlItem, importItem, new ToolStripSeparator(), exitItem);

            statisticsItem = new ToolStripMenuItem("Statistics", null, StatisticsItem_Click);
            layoutItem = new ToolStripMenuItem("Horizontal layout", null, LayoutItem_Click);
            verticalLayoutItem = new ToolStripMenuItem("Vertical layout", null, LayoutItem_Click);
            resetLayoutItem = new ToolStripMenuItem("Reset layout", null, ResetLayoutItem_Click);
            restoreLayoutItem = new ToolStripMenuItem("Restore default layout", null, RestoreLayoutItem_Click);
            saveLayoutItem = new ToolStripMenuItem("Save layout", null, SaveLayoutItem_Click);
            viewMenu = new ToolStripMenuItem("View", null, statisticsItem, new ToolStripSeparator(), layoutItem, verticalLayoutItem,
                resetLayoutItem, restoreLayoutItem, saveLayoutItem);

            preferencesItem = new ToolStripMenuItem("Preferences", null, PreferencesItem_Click);
            programPreferencesItem = new ToolStripMenuItem("Program preferences", null, PreferencesItem_Click);
            toolsMenu = new ToolStripMenuItem("Tools", null, preferencesItem, programPreferencesItem);

            aboutItem = new ToolStripMenuItem("About", null, AboutItem_Click);
            helpMenu = new ToolStripMenuItem("Help", null, aboutItem);

            newButton = new ToolStripButton("New", null, NewItem_Click) { Name = "newButton" };
            openButton = new ToolStripButton("Open", null, OpenItem_Click) { Name = "openButton" };
            saveButton = new ToolStripButton("Save", null, SaveItem_Click) { Name = "saveButton" };

            SuspendLayout();
            mainMenu.Name = "mainMenu";
            mainMenu.Items.AddRange(new ToolStripItem[] { fileMenu, viewMenu, toolsMenu, helpMenu });
            toolStrip.Name = "toolStrip";
            toolStrip.Items.AddRange(new ToolStripItem[] { newButton, openButton, saveButton });
            statusStrip.Name = "statusStrip";
            statusStrip.Items.AddRange(new ToolStripItem[] { fileStatusLabel, eventsStatus, new ToolStripCheckerCRC(), new ToolStripGuardantStatus() });
            dockPanel.Dock = DockStyle.Fill;
            dockPanel.DocumentStyle = DocumentStyle.DockingWindow;
            dockPanel.Name = "dockPanel";
            Controls.Add(dockPanel);
            Controls.Add(toolStrip);
            Controls.Add(mainMenu);
            Controls.Add(statusStrip);
            MainMenuStrip = mainMenu;
            ClientSize = new Size(1100, 750);
            IsMdiContainer = false;
            Name = CommonConstants.MAIN_WINDOW_FORM;
            Text = "Configurator";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
