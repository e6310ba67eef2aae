using System;
using System.IO;
using System.Linq;
using Core;
using Core.Common;
using Core.tree;
using Core.tree.TreeBuilders;
using System.Windows.Forms;
using DataManager;
using Engine;
using Engine.Dialogs;
using Xunit;

namespace Telvanor.Tests.Engine
{
    public class ExportImportTests : IDisposable
    {
        /// <summary>
        /// A folder of its own for each test instance; Dispose deletes it with everything in it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "telvanor-export-" + Guid.NewGuid());

        /// <summary>
        /// Taken at construction and put back in Dispose, so a test that changes the current user
        /// leaves it as it found it.
        /// </summary>
        private readonly IApplicationUser user = Telvanor.Configuration.Configuration.Instance.CurrentUser;

        public void Dispose()
        {
            Telvanor.Configuration.Configuration.Instance.CurrentUser = user;
            // Each test must have created the folder (NewConfiguration does), or Delete throws.
            Directory.Delete(folder, true);
            DevFactory.Instance.Dispose();
        }

        /// <summary>
        /// A test may call this twice: each call builds a new model and controller and registers
        /// them with ApplicationManager again.
        /// </summary>
        private DataController NewConfiguration()
        {
            Directory.CreateDirectory(folder);
            FirstRun.Settings();
            global::Telvanor.Tests.GarmeNex.GarmeNexPlugin.Load();
            var model = new DataModel();
            var controller = new DataController(model);
            ApplicationManager.Instance.RegisterDataManager(model, controller);
            ApplicationManager.Instance.RegisterNetworkAdapter(new global::S1Adapter.AdapterFactory());
            controller.NewProject(BuilderTypeEnum.ArchiveBshs, ApplicationType.Configurator);
            controller.ApplyProject(ApplicationType.Configurator);
            return controller;
        }

        [Fact]
        public void TheExportsListTheConfigurationsDevices()
        {
            DataController controller = NewConfiguration();
            CustomTreeNode mshs4 = ((SegmentTreeNode)controller.GetSegments(this, Guid.Empty).Single()).GetSegmentController();
            string html = Path.Combine(folder, "devices.html");
            string xml = Path.Combine(folder, "devices.xml");

            // An empty selection; the HTML export also writes devices_info.html beside its file,
            // which is checked below.
            new global::Engine.Commands.Export.HtmlExport.ExportCommand(html).ProcessCommand(new PairGuids[0], null);
            new global::Engine.Commands.Export.XmlExport.ExportCommand(xml).ProcessCommand(new PairGuids[0], null);

            Assert.Contains("<td>" + mshs4.CustomAddres + "</td>", File.ReadAllText(html));
            Assert.Contains(mshs4.Guid.ToString(), File.ReadAllText(xml));
            // the info table names the МШС4 and the station under their export keys, and no unknown type
            string info = File.ReadAllText(Path.Combine(folder, "devices_info.html"));
            Assert.Matches(@"<td>3</td>\s*<td>МШС4: ", info);
            Assert.Matches(@"<td>4</td>\s*<td>ОС Стрелец-Мониторинг: ", info);
            Assert.DoesNotContain("UnknownDeviceName", info);
        }

        [Fact]
        public void ASavedConfigurationsSegmentImportsIntoTheSystem()
        {
            DataController controller = NewConfiguration();
            string file = Path.Combine(folder, "segment.xml");
            // the import asks for a user of the file: its root user (2047) gets the password 1234
            ((HWUser)controller.GetSysUsers(this).Single().Info).Password = new byte[] { 1, 2, 3, 4, 0xff, 0xff };
            controller.SaveProject(file, ApplicationManager.Instance.ManagmentInfo);
            // Read before NewConfiguration replaces the controller.
            int number = controller.GetSegments(this, Guid.Empty).Single().System.Info.Number;
            // another configuration of the same system (its number) takes the saved one's segment
            controller = NewConfiguration();
            Guid system = controller.GetSegments(this, Guid.Empty).Single().SystemGuid;
            controller.GetNode(this, system).Info.Number = number;

            // ImportSegment shows the login form modally and blocks this thread. A Windows Forms
            // timer ticks through that form's message loop, so it can fill in the form while the
            // call waits.
            var login = new Timer { Interval = 200 };
            login.Tick += (sender, e) =>
            {
                AutorisationForm form = Application.OpenForms.OfType<AutorisationForm>().FirstOrDefault();
                // The form is not open yet: the next tick tries again.
                if (form == null)
                    return;
                // This relies on the control order: the first box takes the user number, the
                // second the password.
                var boxes = form.Controls.OfType<TextBox>().ToArray();
                boxes[0].Text = "2047";
                boxes[1].Text = "1234";
                form.AcceptButton.PerformClick();
            };
            login.Start();
            bool drop;
            Assert.NotNull(controller.ImportSegment(file, system, ApplicationType.Configurator, out drop));
            // The timer keeps ticking until it is disposed.
            login.Dispose();

            // it comes in as segment 2, its devices at 2.x
            SegmentTreeNode[] segments = controller.GetNode(this, system).Nodes.OfType<SegmentTreeNode>().ToArray();
            // The existing segment is 1 and the imported one is 2.
            Assert.Equal(new[] { 1, 2 }, segments.Select(s => s.Info.Number));
            Assert.StartsWith("2.", segments[1].GetSegmentController().CustomAddres);
        }
    }
}
