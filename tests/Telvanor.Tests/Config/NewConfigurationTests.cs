using System;
using System.IO;
using System.Linq;
using Core;
using Core.Common;
using Core.tree;
using Core.tree.TreeBuilders;
using DataManager;
using Engine;
using Xunit;

namespace Telvanor.Tests.Config
{
    public class NewConfigurationTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "telvanor-new-" + Guid.NewGuid() + ".xml");

        private readonly IApplicationUser user = Telvanor.Configuration.Configuration.Instance.CurrentUser;

        public void Dispose()
        {
            Telvanor.Configuration.Configuration.Instance.CurrentUser = user;
            File.Delete(file);
            DevFactory.Instance.Dispose();
        }

        [Fact]
        public void ANewConfigurationHasItsRootUserWhoIsLoggedInAgainWhenItIsOpened()
        {
            FirstRun.Settings();
            global::Telvanor.Tests.GarmeNex.GarmeNexPlugin.Load();
            var model = new DataModel();
            var controller = new DataController(model);
            ApplicationManager.Instance.RegisterDataManager(model, controller);
            ApplicationManager.Instance.RegisterNetworkAdapter(new global::S1Adapter.AdapterFactory());

            // File > New with МШС chosen in SystemSelectDialog
            controller.NewProject(BuilderTypeEnum.ArchiveBshs, ApplicationType.Configurator);
            controller.ApplyProject(ApplicationType.Configurator);

            var root = (HWUserTreeNode)controller.GetSysUsers(this).Single();
            Assert.Equal(2047, root.Info.Number);
            Assert.Equal(root.Guid, Telvanor.Configuration.Configuration.Instance.CurrentUser.GetUserGuid());

            controller.SaveProject(file, ApplicationManager.Instance.ManagmentInfo);
            var opened = new DataModel();
            var openedController = new DataController(opened);
            ApplicationManager.Instance.RegisterDataManager(opened, openedController);
            Assert.True(openedController.LoadProject(file, ApplicationManager.Instance.ManagmentInfo));
            openedController.ApplyProject(ApplicationType.Configurator);
            Assert.Equal(root.Guid, openedController.GetSysUsers(this).Single().Guid);
        }
    }
}
