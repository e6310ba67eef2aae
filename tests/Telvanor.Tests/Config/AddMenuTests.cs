using System;
using System.Linq;
using Core;
using Core.Commands;
using Core.Common;
using Core.tree;
using Core.tree.TreeBuilders;
using DataManager;
using Engine;
using Engine.Commands;
using Engine.Events;
using Telvanor.GUI.Common.Forms.FormManager;
using Telvanor.GUI.Config.Controls.PropertiesForm;
using Xunit;

namespace Telvanor.Tests.Config
{
    public class AddMenuTests : IDisposable
    {
        private readonly IApplicationUser user = Telvanor.Configuration.Configuration.Instance.CurrentUser;

        public void Dispose()
        {
            Telvanor.Configuration.Configuration.Instance.CurrentUser = user;
            DevFactory.Instance.Dispose();
        }

        [Fact]
        public void TheAddMenuOfASegmentsDeviceAddsMonitoringStationsUpToTheSegmentsCount()
        {
            FirstRun.Settings();
            global::Telvanor.Tests.GarmeNex.GarmeNexPlugin.Load();
            var model = new DataModel();
            var controller = new DataController(model);
            ApplicationManager.Instance.RegisterDataManager(model, controller);
            ApplicationManager.Instance.RegisterNetworkAdapter(new global::S1Adapter.AdapterFactory());
            ApplicationManager.Instance.RegisterProgrammer(new global::Engine.Programmers.ConfiguratorProgrammer());
            // as the Configurator's start: commands pause the segments' monitoring through the startup manager
            var startupManager = new StartupManager();
            ApplicationManager.Instance.RegisterStartupManager(startupManager);
            global::Engine.Managment.MonitoringManagerFactory.SetMonitoringManager(startupManager);
            // the system tab, as the Configurator shows it
            ApplicationManager.Instance.RegisterEventManager(new EventManager());
            var host = new ConfigurationTabsTests.HostForm();
            FormManager.Instance.Initialize(new WeifenLuo.WinFormsUI.Docking.DockPanel(), host);
            var tab = new SystemPropertyForm();
            controller.NewProject(BuilderTypeEnum.ArchiveBshs, ApplicationType.Configurator);
            controller.ApplyProject(ApplicationType.Configurator);
            var segment = (SegmentTreeNode)model.GetSegments().Single();
            CustomTreeNode mshs4 = segment.GetSegmentController();

            // the system tree's menu (view mode 101) on the МШС4: Add > the segment counter's device types
            IModelCounter counter = controller.GetCounter(mshs4.Guid);
            Guid add = DevFactory.Instance.GetCommandsFromCustomInfo(counter.GetInfoType(), CommandType.AddByType, 101).Single();
            var command = (AddNode)DevFactory.Instance.GetCommand(add);
            command.InfoKey = "Объектовая станция";
            command.Count = 2;
            Assert.True(ApplicationManager.Instance.GetProgrammer().Run(command, mshs4.Guid, command.GetParametrs()));

            Assert.Equal(4, segment.Nodes.Count);
            Assert.Equal(12, counter.GetCanAddCount(DevFactory.Instance.GetCustomInfoTypeByKey("Объектовая станция"), segment.Guid));
            Assert.All(segment.Nodes.Cast<CustomTreeNode>(), station => Assert.True(ConfigurationTabsTests.Shows(tab, station.Guid)));
            tab.Dispose();
            host.Dispose();
        }
    }
}
