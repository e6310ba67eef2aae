using System;
using System.IO;
using System.Windows.Forms;
using Core;
using Core.Common;
using Core.Controls;
using DataManager;
using Engine;
using Engine.Controls;
using Engine.Events;
using Engine.PluginLoader;
using Engine.Programmers;
using Engine.Update;
using Localization;
using Telvanor.Configuration;
using Telvanor.GUI.Config.Forms;

namespace Telvanor.GUI.Config
{
    /// <summary>
    /// Запуск конфигуратора: настройки и пользователь, локализация, менеджеры приложения,
    /// модуль устройств из папки plugins, главное окно
    /// </summary>
    internal static class Program
    {
        /// <summary>Локализация по умолчанию (файл Content/Locale/RU.xml)</summary>
        private const string DefaultLocale = "RU";

        /// <summary>
        /// Windows Forms needs a single-threaded apartment for clipboard, drag and drop and common
        /// dialogs.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            // Must be called before any window is created, otherwise it throws.
            Application.SetCompatibleTextRenderingDefault(false);

            Start();

            Application.Run(new MainForm());

            // Runs only after the main window closes, and releases the managers Start registered.
            ApplicationManager.Instance.Dispose();
        }

        /// <summary>Язык, выбранный в настройках текущего пользователя</summary>
        internal static void SetLanguage()
        {
            // An empty or missing setting keeps the default locale. Only the file name, without
            // directory or extension, is used as the locale.
            string language = Telvanor.Configuration.Configuration.Instance.GetParameter("Language");
            if (!string.IsNullOrEmpty(language))
                LocalizeStringFactory.Instance.SetCurrentLocale(Path.GetFileNameWithoutExtension(language));
        }

        /// <summary>Создаёт и связывает менеджеры приложения в порядке, который им нужен</summary>
        internal static void Start()
        {
            // журнал (log4net, раздел программы в App.config) в папке данных программы, рядом с её настройками
            Core.Logger.LoggerSingleton.Configure(Path.GetDirectoryName(Telvanor.Configuration.Configuration.Instance.GetDefaultFileName()));
            Core.Logger.LoggerSingleton.Instance.Logger.Enabled = true;
            // Every session runs under the Windows user name, with id 1 and administrator rights.
            Telvanor.Configuration.Configuration.Instance.CurrentUser =
                new ApplicationUser(1, Environment.UserName, new byte[0], UserRights.Administrator);

            // The default locale is loaded first, so SetLanguage can override it with the user's
            // choice.
            LocalizeStringFactory.Instance.ReinitLocalization(DefaultLocale, new LocalizationFileLoader());
            SetLanguage();

            ApplicationManager manager = ApplicationManager.Instance;
            // Forms that set up hardware events only for ApplicationType.Desktop, such as
            // Statistics, skip that setup in this program.
            manager.PresentSelf(ApplicationType.Configurator);
            manager.RegisterEventManager(new EventManager());

            var model = new DataModel();
            // The controller is given the same model instance that the manager registers.
            manager.RegisterDataManager(model, new DataController(model));
            manager.RegisterProgrammer(new ConfiguratorProgrammer());
            manager.RegisterFirmwareUpdater(new FirmwareUpdater());
            manager.RegisterHardwareEventManager(new HWEventManager4());
            manager.RegisterListenerManager(new BaseListenerManager());
            manager.RegisterImages();
            manager.RegisterNetworkAdapter(new S1Adapter.AdapterFactory());
            // commands pause and resume the segments' monitoring through the startup manager
            var startupManager = new StartupManager();
            manager.RegisterStartupManager(startupManager);
            Engine.Managment.MonitoringManagerFactory.SetMonitoringManager(startupManager);

            // редакторы свойств модуля устройств (LowEventManager.ReiseConfigurator) показывают в форме настройки
            // списки разрешенного и запрещенного объекта (IAllowDenyInfo)
            foreach (EventType type in new[] { EventType.ShowUserGroupConfigurator, EventType.DEVICE_INFO_SELECTED,
                EventType.SelectedNodeInProject, EventType.LinkProperty })
                LowEventManager.Instance.RegisterConfigurator(type, typeof(BaseAllowDenyConfigurationControl));

            // The plugins folder is resolved next to the executable, not the working directory.
            // This runs after the managers are registered, and the loaded plugins' icons go to the
            // resource manager.
            string plugins = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins");
            manager.GetResourceManager().AddIcons(
                PluginLoader.LoadPluginsFromFolder(plugins, DevFactory.Instance, manager.GetEventParserFactory()));
        }
    }
}
