using System;
using System.Reflection;
using System.Reflection.Emit;
using Core.tree.TreeBuilders;
using Core;
using Core.Common;
using DataManager;
using Engine;
using Telvanor.GUI.Common.Dialogs;
using Xunit;

namespace Telvanor.Tests.Config
{
    public class AboutAndMenuStateTests : IDisposable
    {
        private readonly IApplicationUser user = Telvanor.Configuration.Configuration.Instance.CurrentUser;

        public void Dispose()
        {
            Telvanor.Configuration.Configuration.Instance.CurrentUser = user;
            DevFactory.Instance.Dispose();
        }

        [Fact]
        public void AnAppliedConfigurationIsInTheStateOnWhichTreePanesRebuildTheirMenus()
        {
            FirstRun.Settings();
            global::Telvanor.Tests.GarmeNex.GarmeNexPlugin.Load();
            var model = new DataModel();
            var controller = new DataController(model);
            ApplicationManager.Instance.RegisterDataManager(model, controller);
            ApplicationManager.Instance.RegisterNetworkAdapter(new global::S1Adapter.AdapterFactory());
            DataModelStatus announced = DataModelStatus.None;
            model.DataModelStatusChanged += (sender, e) => announced = e.Status;

            controller.NewProject(BuilderTypeEnum.ArchiveBshs, ApplicationType.Configurator);
            controller.ApplyProject(ApplicationType.Configurator);

            Assert.Equal(DataModelStatus.Updated, model.GetState());
            Assert.Equal(DataModelStatus.Updated, announced);
        }

        [Fact]
        public void TheAboutBoxListsTheLibrariesWhileADynamicAssemblyIsLoaded()
        {
            AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("TelvanorDynamic"), AssemblyBuilderAccess.Run);
            using (var about = new AboutBox())
            {
                Assert.NotNull(about.AssemblyVersions);
            }
        }
    }
}
