using System;
using System.IO;
using System.Windows.Forms;
using Core;
using Core.Common;
using DataManager;
using Engine;
using Engine.Events;
using Engine.PluginLoader;
using Engine.Programmers;
using Engine.Sweepers;
using Localization;
using Telvanor.Configuration;
using Telvanor.GUI.Management.Forms;

namespace Telvanor.GUI.Management
{
    /// <summary>
    /// Запуск управления: настройки и пользователь, локализация, менеджеры приложения в порядке,
    /// который нужен их конструкторам, модуль устройств из папки plugins, главное окно.
    /// </summary>
    internal static class Program
    {
        /// <summary>Локализация по умолчанию (файл Content/Locale/RU.xml)</summary>
        private const string DefaultLocale = "RU";

        /// <summary>
        /// Windows Forms needs a single-threaded apartment for drag and drop and the clipboard, and
        /// controlBase allows drop.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // SetCompatibleTextRenderingDefault throws once any window has been created, so both
            // calls come first.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Must run before MainForm, because form constructors and field initializers read
            // managers and sweepers from ApplicationManager.
            Start();

            var mainForm = new MainForm();
            // Only the first argument is used, and a relative path resolves against the current
            // directory.
            if (args.Length > 0)
                mainForm.ConfigurationToOpen = Path.GetFullPath(args[0]);
            Application.Run(mainForm);

            // Reached only after the main form closes.
            ApplicationManager.Instance.Dispose();
        }

        /// <summary>Создаёт и связывает менеджеры приложения (до главного окна и его форм)</summary>
        internal static void Start()
        {
            var configuration = Telvanor.Configuration.Configuration.Instance;
            // журнал (log4net, раздел программы в App.config) в папке данных программы, рядом с её настройками
            Core.Logger.LoggerSingleton.Configure(Path.GetDirectoryName(configuration.GetDefaultFileName()));
            Core.Logger.LoggerSingleton.Instance.Logger.Enabled = true;

            // The default locale loads first and the saved language is applied over it. The stored
            // value may be a file path, so its directory and extension are stripped.
            LocalizeStringFactory.Instance.ReinitLocalization(DefaultLocale, new LocalizationFileLoader());
            string language = configuration.GetParameter("LastLanguage");
            if (!string.IsNullOrEmpty(language))
                LocalizeStringFactory.Instance.SetCurrentLocale(Path.GetFileNameWithoutExtension(language));

            // шаблон экспорта событий лежит рядом с программой, пока настройка не укажет другой
            if (string.IsNullOrEmpty(configuration.GetParameter(Strings.XsltPathConst)))
                configuration.SetParameter(Strings.XsltPathConst,
                    Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Xslt", "Events.xslt"));

            ApplicationManager manager = ApplicationManager.Instance;
            manager.PresentSelf(ApplicationType.Control);
            manager.RegisterNetworkAdapter(new S1Adapter.AdapterFactory());

            var model = new DataModel();
            // The data controller has to exist before CommonDescriptionVisitor below takes it.
            manager.RegisterDataManager(model, new DataController(model));
            // узлы карточки раздела (режим 2) описываются, как узлы дерева навигации (режим 6)
            new Engine.Controls.Common.CommonDescriptionVisitor(2, manager.GetDataController());

            string plugins = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins");
            // Plugins register with DevFactory and the event parser factory. Their icons go to the
            // resource manager before RegisterImages.
            manager.GetResourceManager().AddIcons(
                PluginLoader.LoadPluginsFromFolder(plugins, DevFactory.Instance, manager.GetEventParserFactory()));
            manager.RegisterImages();

            // Started before the remaining managers are registered. The same instance is later
            // handed to Sweeper.Instance.
            var hwEventManager = new HWEventManager4();
            manager.RegisterHardwareEventManager(hwEventManager);
            hwEventManager.Start();

            manager.RegisterEventManager(new EventManager());
            manager.RegisterProgrammer(new ArmProgrammer());
            manager.RegisterConfigurationCheker();

            manager.RegisterListenerManager(new BaseListenerManager());
            manager.RegisterViewerManager(new ViewerManager());
            var startupManager = new StartupManager();
            manager.RegisterStartupManager(startupManager);
            // One StartupManager instance also serves as the monitoring manager.
            Engine.Managment.MonitoringManagerFactory.SetMonitoringManager(startupManager);

            // All four sweeper types must be registered before any form asks for one, as
            // RelayPartitionGroupsForm does in its constructor.
            manager.RegisterManagmentSweeper(SweeperType.Partition, new PartitionSweeper());
            manager.RegisterManagmentSweeper(SweeperType.PartitionGroup, new PartitionGroupSweeper());
            manager.RegisterManagmentSweeper(SweeperType.RelayGroup, new RelayGroupSweeper());
            manager.RegisterManagmentSweeper(SweeperType.Extinguishers, new ExtinguishersSweeper());
            Sweeper.Instance.RegisterInHWEventManager(hwEventManager);
        }
    }
}
