using System;
using System.IO;
using System.Linq;
using System.Threading;
using Core;
using Core.Common;
using Core.tree;
using Core.tree.TreeBuilders;
using DataManager;
using Engine;
using Engine.Events;
using Engine.Dialogs;
using Engine.Programmers;
using Engine.Sweepers;
using Telvanor.GUI.Management.Forms;
using Telvanor.Tests.GarmeNex;
using Telvanor.Tests.S1Adapter;
using Xunit;

namespace Telvanor.Tests.Management
{
    /// <summary>
    /// Management's start (Program.Start, once a process) and a configuration of an МШС4 with its
    /// trails, partitions, relays, a user group and a user, programmed and saved with its segment
    /// on the device stand-in's port; the stand-in runs while the stand lives.
    /// </summary>
    public sealed class Stand : IDisposable
    {
        /// <summary>
        /// These are static: Program.Start runs once a process, so the model and controller made by
        /// the first stand are kept for every later one.
        /// </summary>
        private static DataModel model;
        private static DataController controller;
        /// <summary>
        /// Each stand has its own hardware event manager, started in the constructor and disposed
        /// in Dispose.
        /// </summary>
        private readonly HWEventManager4 hw = new HWEventManager4();
        /// <summary>
        /// The login in Open changes the current user; this value is put back in Dispose.
        /// </summary>
        private readonly IApplicationUser user = Telvanor.Configuration.Configuration.Instance.CurrentUser;

        internal readonly Line Device = Line.Device();
        public readonly string File = Path.Combine(Path.GetTempPath(), "management-" + Guid.NewGuid() + ".xml");

        public Stand()
        {
            FirstRun.Settings();
            // Management's locale, as Program.Start loads it; the test host's folder is shared, so under a name of this run's own
            string name = "Management-" + Guid.NewGuid(), locale = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "Locale", name + ".xml");
            Directory.CreateDirectory(Path.GetDirectoryName(locale));
            // The path climbs four folders from the test assembly to Management's Debug output;
            // that build must exist for the stand to start.
            System.IO.File.Copy(Path.Combine(Path.GetDirectoryName(typeof(Stand).Assembly.Location), "..", "..", "..", "..",
                "Management", "bin", "Debug", "Content", "Locale", "RU.xml"), locale);
            global::Localization.LocalizeStringFactory.Instance.ReinitLocalization(name, new global::Localization.LocalizationFileLoader());
            System.IO.File.Delete(locale);
            ApplicationManager manager = ApplicationManager.Instance;
            // This block runs only for the first stand of the process.
            if (model == null)
            {
                // what Management's Program.Start joins, with the plug-ins folder beside the tests
                manager.PresentSelf(ApplicationType.Control);
                model = new DataModel();
                controller = new DataController(model);
                manager.RegisterDataManager(model, controller);
                manager.RegisterManagmentSweeper(SweeperType.Partition, new PartitionSweeper());
                manager.RegisterManagmentSweeper(SweeperType.PartitionGroup, new PartitionGroupSweeper());
                manager.RegisterManagmentSweeper(SweeperType.RelayGroup, new RelayGroupSweeper());
                manager.RegisterManagmentSweeper(SweeperType.Extinguishers, new ExtinguishersSweeper());
            }
            // other tests register models, plug-ins and managers of their own; each stand's line is new
            manager.RegisterDataManager(model, controller);
            new global::Engine.Controls.Common.CommonDescriptionVisitor(2, controller);
            manager.PresentSelf(ApplicationType.Control);
            GarmeNexPlugin.Load();
            manager.RegisterNetworkAdapter(new global::S1Adapter.AdapterFactory());
            manager.RegisterEventManager(new EventManager());
            manager.RegisterProgrammer(new ArmProgrammer());
            manager.RegisterConfigurationCheker();
            manager.RegisterViewerManager(new ViewerManager());
            // the event manager's worker is an operation of the test's context: each stand starts and ends its own
            manager.RegisterHardwareEventManager(hw);
            hw.Start();
            manager.RegisterListenerManager(new BaseListenerManager());
            manager.RegisterStartupManager(new StartupManager());
            Sweeper.Instance.RegisterInHWEventManager(hw);

            // the type the Configurator's New gives an МШС system
            model.NewProject(BuilderTypeEnum.ArchiveBshs);
            model.ApplyProject();
            CustomTreeNode segment = model.GetSegments().Single();
            CustomTreeNode device = ((SegmentTreeNode)segment).GetSegmentController();
            // AddNodes is asked for one node; Single throws if another count comes back.
            CustomTreeNode group = controller.AddNodes(this, segment.Guid, string.Empty, "Группа пользователей БШС-8", 1).Single();
            controller.AddNodes(this, group.Guid, string.Empty, "Пользователь БШС-8", 1).Single().Info.Name = "Иванов";
            device.Nodes.OfType<Bshes8PartitionTreeNode>().First().Info.Name = "Склад";
            segment.Info.AdapterName = Device.Port;
            // the root user gets a digital password (as the Configurator's password editor gives it)
            var root = (HWUserTreeNode)controller.GetSysUsers(this).Single();
            root.UserInfo.PasswordType = 0;
            // The digits 1, 2, 3, 4 padded with 0xFF match Open's default password "1234".
            root.UserInfo.Password = new byte[] { 1, 2, 3, 4, 0xFF, 0xFF };
            // programming gives the trails and relays the table IDs that the journal's records carry
            var programmer = DevFactory.Instance.GetProgrammer(device.Info.GetType(), "МШС4_version1");
            // Programming must succeed before the save, so the saved file carries the table IDs.
            Assert.True(programmer.Programm((DeviceTreeNode)device));
            Assert.NotEmpty(programmer.GetDataMaps());
            model.SaveProject(File, new global::Core.Managment.BaseManagmentInfo());
        }

        /// <summary>Opens the configuration (or another file) in the main form, answering its login window with the root user and password.</summary>
        public void Open(MainForm form, string password = "1234", string file = null)
        {
            // The timer ticks on the UI thread inside the login window's modal loop, filling the
            // user and password boxes every 100 ms until the window appears.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var login = System.Windows.Forms.Application.OpenForms.OfType<AutorisationForm>().FirstOrDefault();
                if (login == null)
                    return;
                var boxes = login.Controls.OfType<System.Windows.Forms.TextBox>().ToList();
                boxes[0].Text = "2047";
                boxes[1].Text = password;
                login.AcceptButton.PerformClick();
            };
            timer.Start();
            try
            {
                form.OpenConfiguration(file ?? File);
            }
            finally
            {
                // The timer is disposed even when opening throws, so no later login window is
                // answered.
                timer.Dispose();
            }
        }

        /// <summary>Waits up to 20 s (or the given seconds) for a condition that the program's threads make true.</summary>
        public static bool Until(Func<bool> condition, int seconds = 20)
        {
            // This makes 20 checks a second of 50 ms each: the default 20 s gives 400 rounds.
            // DoEvents lets UI work queued by other threads run.
            for (int i = 0; i < seconds * 20 && !condition(); i++)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(50);
            }
            // The condition is checked once more, so a condition met during the last sleep still
            // counts.
            return condition();
        }

        public void Dispose()
        {
            try
            {
                ApplicationManager.Instance.GetEventStartupManager().Stop();
                hw.Dispose();
                Telvanor.Configuration.Configuration.Instance.CurrentUser = user;
            }
            finally
            {
                Device.Dispose();
                System.IO.File.Delete(File);
            }
        }
    }
}
