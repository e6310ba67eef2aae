using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core;
using Core.Common;
using Core.tree.TreeBuilders;
using DataManager;
using Engine;
using Telvanor.GUI.Common.Forms;
using Telvanor.Tests.S1Adapter;
using Xunit;

namespace Telvanor.Tests.Config
{
    public class PropertiesTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "telvanor-properties-" + Guid.NewGuid() + ".xml");

        private readonly IApplicationUser user = Telvanor.Configuration.Configuration.Instance.CurrentUser;

        public void Dispose()
        {
            Telvanor.Configuration.Configuration.Instance.CurrentUser = user;
            File.Delete(file);
            DevFactory.Instance.Dispose();
        }

        [Fact]
        public void ThePortChosenInTheSystemsPropertiesIsItsSegmentsAdapterAfterSaveAndOpen()
        {
            FirstRun.Settings();
            global::Telvanor.Tests.GarmeNex.GarmeNexPlugin.Load();
            var model = new DataModel();
            var controller = new DataController(model);
            ApplicationManager.Instance.RegisterDataManager(model, controller);
            ApplicationManager.Instance.RegisterNetworkAdapter(new global::S1Adapter.AdapterFactory());
            ApplicationManager.Instance.RegisterProgrammer(new global::Engine.Programmers.ConfiguratorProgrammer());
            controller.NewProject(BuilderTypeEnum.ArchiveBshs, ApplicationType.Configurator);
            controller.ApplyProject(ApplicationType.Configurator);

            string chosen;
            using (Line line = Line.Device())
            using (var form = new BaseConfigurationForm())
            {
                // the system tab selects the system; "Настроить" shows its properties
                var system = controller.GetSystemTreeNode();
                controller.SelectNode(this, system.Guid, 1);
                object shown = form.Controls.OfType<PropertyGrid>().Single().SelectedObject;
                Assert.Same(system.Info, shown);

                // the adapter's list holds the serial ports; the user picks the stand-in's
                PropertyDescriptor adapter = TypeDescriptor.GetProperties(shown)["AdapterName"];
                var context = new PropertyDescriptorContext(adapter, shown);
                Assert.Contains(line.Port, adapter.Converter.GetStandardValues(context).Cast<string>());
                chosen = line.Port;
                adapter.SetValue(shown, adapter.Converter.ConvertFrom(context, null, chosen));
                controller.SaveProject(file, ApplicationManager.Instance.ManagmentInfo);
            }

            var opened = new DataModel();
            var openedController = new DataController(opened);
            ApplicationManager.Instance.RegisterDataManager(opened, openedController);
            Assert.True(openedController.LoadProject(file, ApplicationManager.Instance.ManagmentInfo));
            openedController.ApplyProject(ApplicationType.Configurator);
            string port = ((global::Core.DeviceTypes.Segment)opened.GetSegments().Single().Info).AdapterName;
            Assert.Equal(chosen, port);
            Assert.Equal(port, openedController.GetSystemTreeNode().Info.AdapterName);
        }
    }
}
