using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Aga.Controls.Tree;
using Core;
using Core.Common;
using Core.tree;
using DataManager;
using Engine;
using Engine.Commands;
using Engine.Events;
using Telvanor.GUI.Common.Forms;
using Telvanor.GUI.Common.Forms.FormManager;
using Telvanor.GUI.Common.TreeEnvironment;
using Telvanor.GUI.Config.Controls.HWUsersForm;
using Telvanor.GUI.Config.Controls.PropertiesForm;
using Telvanor.GUI.Config.Forms;
using Telvanor.GUI.Config.Forms.PreferenceForms;
using Telvanor.Tests.S1Adapter;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Telvanor.Tests.Config
{
    /// <summary>The configuration tabs as the Configurator runs them: the menus' commands change the model in a transaction.</summary>
    public class ConfigurationTabsTests : IDisposable
    {
        /// <summary>
        /// Kept so that Dispose can log the start user back in, since NewConfiguration logs in the
        /// new configuration's root user 2047.
        /// </summary>
        private readonly IApplicationUser user = Telvanor.Configuration.Configuration.Instance.CurrentUser;
        private readonly HostForm host = new HostForm();
        private readonly DataController controller;
        private readonly DataModel model = new DataModel();
        /// <summary>
        /// A fresh name for each test instance, so tests never read one another's saved file.
        /// Dispose deletes it, and File.Delete does not throw when no test saved one.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "telvanor-tabs-" + Guid.NewGuid() + ".xml");

        /// <summary>
        /// xUnit makes a new instance for each test, so this runs before every test and
        /// re-registers the ApplicationManager singletons on a fresh model and controller.
        /// </summary>
        public ConfigurationTabsTests()
        {
            FirstRun.Settings();
            global::Telvanor.Tests.GarmeNex.GarmeNexPlugin.Load();
            controller = new DataController(model);
            ApplicationManager.Instance.RegisterDataManager(model, controller);
            ApplicationManager.Instance.RegisterEventManager(new EventManager());
            ApplicationManager.Instance.RegisterNetworkAdapter(new global::S1Adapter.AdapterFactory());
            ApplicationManager.Instance.RegisterProgrammer(new global::Engine.Programmers.ConfiguratorProgrammer());
            var startupManager = new StartupManager();
            ApplicationManager.Instance.RegisterStartupManager(startupManager);
            // The one StartupManager serves both as the startup manager and as the monitoring
            // manager.
            global::Engine.Managment.MonitoringManagerFactory.SetMonitoringManager(startupManager);
            var panel = new DockPanel();
            host.Controls.Add(panel);
            // The tree panes hand model events to FormManager's main form, so the host must be
            // initialized before any tab is created.
            FormManager.Instance.Initialize(panel, host);
        }

        public void Dispose()
        {
            host.Dispose();
            File.Delete(file);
            Telvanor.Configuration.Configuration.Instance.CurrentUser = user;
            // DevFactory is a shared instance, and disposing it here keeps one test's commands
            // from reaching the next.
            DevFactory.Instance.Dispose();
        }

        private void NewConfiguration()
        {
            // NewProject alone is not enough. The panes rebuild their menus only after
            // ApplyProject, which leaves the model in the Updated state.
            ApplicationManager.Instance.GetDataController().NewProject(global::Core.tree.TreeBuilders.BuilderTypeEnum.ArchiveBshs, ApplicationType.Configurator);
            ApplicationManager.Instance.GetDataController().ApplyProject(ApplicationType.Configurator);
        }

        /// <summary>File > Save, then File > Open of the saved file</summary>
        private DataController SaveAndOpen()
        {
            // The file is loaded into a new controller and model. What the test reads back
            // therefore comes only from the file, not from objects still in memory.
            controller.SaveProject(file, ApplicationManager.Instance.ManagmentInfo);
            var opened = new DataController(new DataModel());
            Assert.True(opened.LoadProject(file, ApplicationManager.Instance.ManagmentInfo));
            opened.ApplyProject(ApplicationType.Configurator);
            return opened;
        }

        internal static bool Shows(CommonPropertyForm tab, Guid node)
        {
            // Tree nodes whose tag is not a TreeEntity are skipped, not treated as failures.
            return tab.Tree.AllNodes.Select(n => n.Tag).OfType<TreeEntity>().Any(e => e.Guid == node);
        }

        [Fact]
        public void AnAppliedConfigurationIsInTheStateOnWhichTreePanesRebuildTheirMenus()
        {
            // Starts at None, so the assert fails if the status event never fires.
            DataModelStatus announced = DataModelStatus.None;
            model.DataModelStatusChanged += (sender, e) => announced = e.Status;

            NewConfiguration();

            Assert.Equal(DataModelStatus.Updated, model.GetState());
            Assert.Equal(DataModelStatus.Updated, announced);
        }

        [Fact]
        public void ANewConfigurationHasItsRootUserWhoIsLoggedInAgainWhenItIsOpened()
        {
            // File > New with МШС chosen in SystemSelectDialog
            NewConfiguration();

            var root = (HWUserTreeNode)controller.GetSysUsers(this).Single();
            Assert.Equal(2047, root.Info.Number);
            Assert.Equal(root.Guid, Telvanor.Configuration.Configuration.Instance.CurrentUser.GetUserGuid());

            Assert.Equal(root.Guid, SaveAndOpen().GetSysUsers(this).Single().Guid);
        }

        [Fact]
        public void ThePortChosenInTheSystemsPropertiesIsItsSegmentsAdapterAfterSaveAndOpen()
        {
            NewConfiguration();
            string chosen;
            using (Line line = Line.Device())
            using (var form = new BaseConfigurationForm())
            {
                // the system tab selects the system; "Настроить" shows its properties
                var system = controller.GetSystemTreeNode();
                // View mode 1 is the system tab. Selecting the node there is what the "Настроить"
                // button does.
                controller.SelectNode(this, system.Guid, 1);
                object shown = form.Controls.OfType<PropertyGrid>().Single().SelectedObject;
                Assert.Same(system.Info, shown);

                // the adapter's list holds the serial ports; the user picks the stand-in's
                PropertyDescriptor adapter = TypeDescriptor.GetProperties(shown)["AdapterName"];
                var context = new PropertyDescriptorContext(adapter, shown);
                // The port must appear among the converter's standard values, so the Line has to
                // exist while this list is built.
                Assert.Contains(line.Port, adapter.Converter.GetStandardValues(context).Cast<string>());
                chosen = line.Port;
                // ConvertFrom turns the chosen text into the property's own type, as the property
                // grid does when the user picks from the list.
                adapter.SetValue(shown, adapter.Converter.ConvertFrom(context, null, chosen));
            }

            DataController opened = SaveAndOpen();
            string port = ((global::Core.DeviceTypes.Segment)opened.GetSegments(this, Guid.Empty).Single().Info).AdapterName;
            Assert.Equal(chosen, port);
            // After reopening, the segment and the system node must agree on the adapter.
            Assert.Equal(port, opened.GetSystemTreeNode().Info.AdapterName);
        }

        [Fact]
        public void ThePropertiesShowTheRowsTheirDynamicAttributesLeaveForTheValuesAndTheTab()
        {
            NewConfiguration();
            CustomTreeNode segment = model.GetSegments().Single();
            model.AddNode(this, segment.Guid, string.Empty, SegmentForm.BSHES8HWUserGroupKey, null);
            CustomTreeNode user = segment.Nodes.OfType<HWUserGroupTreeNode>().Single();
            model.AddNode(this, user.Guid, string.Empty, "Пользователь БШС-8", null);
            user = user.Nodes.OfType<HWUserTreeNode>().Single();
            using (var form = new BaseConfigurationForm())
            {
                // "Настроить" on a tab selects the node with the tab's view mode; the panel shows its rows
                Func<CustomTreeNode, int, PropertyDescriptorCollection> rows = (node, tab) =>
                {
                    controller.SelectNode(this, node.Guid, tab);
                    return TypeDescriptor.GetProperties(form.Controls.OfType<PropertyGrid>().Single().SelectedObject);
                };

                // the root user 2047: the reserve password type and the digital password; an ordinary user its own type
                PropertyDescriptorCollection root = rows(controller.GetSysUsers(this).Single(), 5);
                // Where keeps the order of the candidate array, so the expected names must be
                // listed in that same order.
                Assert.Equal(new[] { "PasswordTypeRoot", "DigitalKey" }, new[] { "PasswordType", "PasswordTypeRoot", "DigitalKey", "ProximityKey" }.Where(n => root[n] != null));
                PropertyDescriptorCollection ordinary = rows(user, 5);
                Assert.Equal(new[] { "PasswordType" }, new[] { "PasswordType", "PasswordTypeRoot", "DigitalKey", "ProximityKey" }.Where(n => ordinary[n] != null));
                // the password row follows the type chosen
                ordinary["PasswordType"].SetValue(user.Info, (byte)1);
                // The rows are fetched again after the change. The dynamic attributes are applied
                // only when the properties are read.
                Assert.NotNull(rows(user, 5)["ProximityKey"]);

                // a trail of a guard type is put into a partition of its МШС4
                Assert.True(rows(((SegmentTreeNode)segment).GetSegmentController().Nodes.OfType<Bshes8TrailTreeNode>().First(), 1)["LocalPartition"].IsBrowsable);

                // the system's adapter is set on the Система tab only
                Assert.NotNull(rows(controller.GetSystemTreeNode(), 1)["AdapterName"]);
                // The same node under view mode 4 must not offer AdapterName.
                Assert.Null(rows(controller.GetSystemTreeNode(), 4)["AdapterName"]);

                // a group of the system users in local mode 0 has its rights read-only
                CustomTreeNode group = controller.GetSysUserGroups(this).Single();
                Assert.False(rows(group, 5)["ConfigEnable"].IsReadOnly);
                group.Info.LocalMode = 0;
                // The group is read again after LocalMode changes, for the same reason as above.
                Assert.True(rows(group, 5)["ConfigEnable"].IsReadOnly);
            }
        }

        [Fact]
        public void SaveWritesThePartitionsAnEditorStillShownMovedToAUserGroup()
        {
            NewConfiguration();
            CustomTreeNode segment = model.GetSegments().Single();
            model.AddNode(this, segment.Guid, string.Empty, SegmentForm.BSHES8HWUserGroupKey, null);
            CustomTreeNode group = segment.Nodes.OfType<HWUserGroupTreeNode>().Single();
            using (var form = new BaseConfigurationForm())
            {
                // the "..." of the group's Разделы row shows its editor; a partition is moved to Разрешённые разделы
                var editor = new global::Engine.Controls.BaseAllowDenyConfigurationControl();
                form.InsertControl(editor, group.Info);
                // The editor is shown so that Controls.Find reaches its child controls and the
                // button's click acts as it does for a user.
                form.Show();
                var all = (global::Engine.Controls.Common.TreeContainerControl)editor.Controls.Find("allListTreeContainer", true).Single();
                all.Tree.SelectedNode = all.Tree.AllNodes.First(n => n.Tag is IContainCustomTreeNode);
                Guid moved = ((IContainCustomTreeNode)all.Tree.SelectedNode.Tag).GetCustomTreeNode().Guid;
                ((Button)editor.Controls.Find("button1", true).Single()).PerformClick();

                // File > Save with the editor still shown
                var saved = (IAllowDenyInfo)SaveAndOpen().GetNode(this, group.Guid).Info;
                // Assert.Contains compares with Equals. A freshly made IndicatedItem matches only
                // if its type compares by the guid.
                Assert.Contains(new IndicatedItem(moved), saved.GetAllowList());
            }
        }

        [Fact]
        public void AUserGroupRemovedFromItsMenuLeavesTheUsersTab()
        {
            // The tab exists before NewConfiguration, so it must follow the model's change events,
            // not only read the tree when it is built.
            using (var tab = new HWUserPropertyForm())
            {
                NewConfiguration();
                CustomTreeNode mshs4 = ((SegmentTreeNode)model.GetSegments().Single()).GetSegmentController();
                // View mode 5 is the users tab. Single also checks that the МШС4 offers exactly
                // one add command there.
                var add = (AddNode)DevFactory.Instance.GetCommand(DevFactory.Instance.GetCommandsFromCustomInfo(mshs4.Info.GetType(), global::Core.Commands.CommandType.Add, 5).Single());
                add.Count = 1;
                ApplicationManager.Instance.GetProgrammer().Run(add, mshs4.Guid, add.GetParametrs());
                CustomTreeNode group = controller.GetUserGroups(this, model.GetSegments().Single().Guid).Cast<CustomTreeNode>().Single();
                Assert.True(Shows(tab, group.Guid));
                Guid remove = DevFactory.Instance.GetCommandsFromCustomInfo(group.Info.GetType(), global::Core.Commands.CommandType.Remove, 5).Single();

                // the menu asks whether to delete; the test answers for the user by running it silently
                var removeCommand = (RemoveNode)DevFactory.Instance.GetCommand(remove);
                removeCommand.SilentMode = true;
                // Each pair gives the node to remove and its parent.
                ApplicationManager.Instance.GetProgrammer().Run(removeCommand, new[] { new PairGuids(group.Guid, mshs4.Guid) }, removeCommand.GetParametrs());

                Assert.Null(controller.GetNode(this, group.Guid));
                Assert.False(Shows(tab, group.Guid));
            }
        }

        [Fact]
        public void DeleteInTheUsersTabRemovesTheSelectedUserNotTheGroupWhoseMenuCameBefore()
        {
            using (var tab = new HWUserPropertyForm())
            using (var system = new SystemPropertyForm())
            using (var statistics = new Statistics())
            {
                // Statistics is registered before the configuration is made, so it must follow the
                // model's events from the start.
                FormManager.Instance.AddNewForm(statistics);
                host.Controls.Add(tab);
                host.Controls.Add(system);
                NewConfiguration();
                // Announces the users tab as current, as FormCollector does, since the statistics
                // depend on the chosen tab.
                ApplicationManager.Instance.GetEventManager().ConfigurationTabChangeEvent(5);
                CustomTreeNode segment = model.GetSegments().Single();
                model.AddNode(this, segment.Guid, string.Empty, SegmentForm.BSHES8HWUserGroupKey, null);
                CustomTreeNode group = segment.Nodes.OfType<HWUserGroupTreeNode>().Single();
                model.AddNode(this, group.Guid, string.Empty, "Пользователь БШС-8", null);
                CustomTreeNode user = group.Nodes.OfType<HWUserTreeNode>().Single();

                // the group selected (its menu built), then the user; Delete pressed and the question answered Yes
                foreach (Guid node in new[] { group.Guid, user.Guid })
                    tab.Tree.SelectedNode = tab.Tree.AllNodes.Single(n => (n.Tag as TreeEntity)?.Guid == node);
                // its rename box open (F2), as a click on the selected user opens it
                var rename = Message.Create(tab.Tree.Handle, 0x100, (IntPtr)Keys.F2, IntPtr.Zero);
                tab.Tree.WindowTarget.OnMessage(ref rename);
                Assert.Contains(tab.Tree.Controls.Cast<Control>(), c => c is TextBox);
                // The confirmation is modal, so PreProcessMessage does not return until it closes.
                // Timer ticks still run inside the dialog's own message loop, so the top open
                // form's AcceptButton can be clicked from here.
                var answer = new Timer { Interval = 200 };
                answer.Tick += (sender, e) => Application.OpenForms[Application.OpenForms.Count - 1].AcceptButton?.PerformClick();
                answer.Start();
                // Delete on the Система tab, its station (which has no delete command) selected, leaves the user
                CustomTreeNode station = segment.Nodes.OfType<DeviceTreeNode>().Single(n => n != ((SegmentTreeNode)segment).GetSegmentController());
                system.Tree.SelectedNode = system.Tree.AllNodes.Single(n => (n.Tag as TreeEntity)?.Guid == station.Guid);
                var elsewhere = Message.Create(system.Tree.Handle, 0x100, (IntPtr)Keys.Delete, IntPtr.Zero);
                // The station has no delete command, so Delete pressed in the other tab must leave
                // the user in place.
                system.Tree.PreProcessMessage(ref elsewhere);
                Assert.NotNull(controller.GetNode(this, user.Guid));
                var delete = Message.Create(tab.Tree.Handle, 0x100 /* WM_KEYDOWN, as the message loop hands it on */, (IntPtr)Keys.Delete, IntPtr.Zero);
                tab.Tree.PreProcessMessage(ref delete);
                // Stopped here so it cannot answer a dialog that a later step or test opens.
                answer.Dispose();

                Assert.Null(controller.GetNode(this, user.Guid));
                Assert.NotNull(controller.GetNode(this, group.Guid));
                // the statistics follow at once: device users only in the system's block (2047), none in the segment's
                string users = global::Localization.LocString.KeyToString("STR_SPRUT_HW_USERS");
                // Exactly one "device users" block may remain, the system's block holding 2047. A
                // stale count left in the segment's block would add a second one.
                Assert.Single(statistics.Controls.OfType<TreeViewAdv>().Single().AllNodes, n => ((Aga.Controls.Tree.Node)n.Tag).Text == users);
            }
        }

        [Fact]
        public void ATrailEditedInTheSystemTabLeavesTheUsersTab()
        {
            using (var system = new SystemPropertyForm())
            using (var tab = new HWUserPropertyForm())
            {
                NewConfiguration();
                CustomTreeNode mshs4 = ((SegmentTreeNode)model.GetSegments().Single()).GetSegmentController();
                Assert.True(Shows(tab, mshs4.Guid));

                controller.NodeEdited(this, mshs4.Nodes.OfType<Bshes8TrailTreeNode>().First().Guid);

                Assert.True(Shows(tab, mshs4.Guid));
            }
        }

        [Fact]
        public void TheUsersTabShowsTheSystemUser2047()
        {
            using (var tab = new HWUserPropertyForm())
            {
                NewConfiguration();
                Assert.True(Shows(tab, controller.GetSysUsers(this).Single(u => u.Info.Number == 2047).Guid));
            }
        }

        [Fact]
        public void TheUsersMenuOffersNoDeleteForTheRootUser2047()
        {
            NewConfiguration();
            CustomTreeNode root = controller.GetSysUsers(this).Single(u => u.Info.Number == 2047);
            Guid remove = DevFactory.Instance.GetCommandsFromCustomInfo(root.Info.GetType(), global::Core.Commands.CommandType.Remove, 5).Single();

            // as DefaultMenuBuilder enables the menu's "Удалить"
            Assert.False(DevFactory.Instance.GetCommandEnabled(remove, root.Info, 5));
        }

        [Fact]
        public void TheStatisticsCountTheUserGroupsAddedFromTheUsersMenu()
        {
            using (var statistics = new Statistics())
            {
                FormManager.Instance.AddNewForm(statistics);
                NewConfiguration();
                // the users tab chosen, as FormCollector announces it
                ApplicationManager.Instance.GetEventManager().ConfigurationTabChangeEvent(5);
                CustomTreeNode mshs4 = ((SegmentTreeNode)model.GetSegments().Single()).GetSegmentController();
                var add = (AddNode)DevFactory.Instance.GetCommand(DevFactory.Instance.GetCommandsFromCustomInfo(mshs4.Info.GetType(), global::Core.Commands.CommandType.Add, 5).Single());
                // The statistics must show "3" for user groups, matching this count.
                add.Count = 3;

                ApplicationManager.Instance.GetProgrammer().Run(add, mshs4.Guid, add.GetParametrs());

                TreeViewAdv tree = statistics.Controls.OfType<TreeViewAdv>().Single();
                string groups = global::Localization.LocString.KeyToString("STR_SPRUT_USER_GROUPS");
                // The count is read by reflection as text, so it is compared with "3", not with a
                // number.
                Assert.Contains(tree.AllNodes.Select(n => n.Tag).Where(t => ((Aga.Controls.Tree.Node)t).Text == groups),
                    node => (string)node.GetType().GetProperty("Count").GetValue(node, null) == "3");

                // File > Save as, then File > Open of the same file: the same blocks (the system users' 2047 among them)
                string[] shown = tree.AllNodes.Select(n => ((Aga.Controls.Tree.Node)n.Tag).Text).ToArray();
                // The same controller saves and loads again. The open Statistics must rebuild to
                // the same block captions in the same order.
                controller.SaveProject(file, ApplicationManager.Instance.ManagmentInfo);
                Assert.True(controller.LoadProject(file, ApplicationManager.Instance.ManagmentInfo));
                controller.ApplyProject(ApplicationType.Configurator);
                Assert.Equal(shown, tree.AllNodes.Select(n => ((Aga.Controls.Tree.Node)n.Tag).Text).ToArray());
            }
        }

        [Fact]
        public void ANewConfigurationShowsTheWindowLayoutItsRootUserSaved()
        {
            var settings = Telvanor.Configuration.Configuration.Instance;
            // user 2047 of a new configuration saved Статистика on the right (Вид > Сохранить расположение окон)
            NewConfiguration();
            var statistics = new Statistics();
            FormManager.Instance.AddNewForm(statistics);
            var saved = new DockPanel();
            host.Controls.Add(saved);
            statistics.Show(saved, DockState.DockRight);
            var layout = new MemoryStream();
            saved.SaveAsXml(layout, System.Text.Encoding.Unicode);
            // The layout is saved the way the window stores it: Unicode XML, Base64-encoded, under
            // the FormLayout.Configuration key plus "_layout".
            settings.SetUserParameter(FormLayout.Configuration + "_layout", Convert.ToBase64String(layout.ToArray()));
            // Written to file so that the "next start" below reads the layout from disk.
            settings.SaveToFile();
            // the next start: no configuration, the main window under the start user, then Файл > Новая конфигурация
            var next = new DataModel();
            ApplicationManager.Instance.RegisterDataManager(next, new DataController(next));
            // Switching back to the start user means the layout of user 2047 can only come back
            // when NewConfiguration logs 2047 in.
            settings.CurrentUser = user;
            // the main window makes its own Статистика (as the program's start does)
            FormManager.Instance.RemoveForm(Statistics.ID);
            WithMainForm(form =>
            {
                // nothing to save before Новая конфигурация or Открыть
                Assert.False(((ToolStrip)form.Controls.Find("toolStrip", true).Single()).Items[2].Enabled);
                FormDescription shown = FormManager.Instance.GetFormDescriptor(Statistics.ID);
                Assert.False(shown.Visible);
                NewConfiguration();
                Assert.True(shown.Visible);
                Assert.Equal(DockState.DockRight, shown.GetForm().DockState);
            });
        }

        [Fact]
        public void TheMainWindowFollowsBothPreferencesAtOk()
        {
            NewConfiguration();
            // a new user's window: icons only, with the status bar
            Telvanor.Configuration.Configuration.Instance.SetUserParameter("ShowMenuText", false);
            Telvanor.Configuration.Configuration.Instance.SetUserParameter("StateMenuStripShow", true);
            WithMainForm(form =>
            {
                form.Show();
                var toolbar = (ToolStrip)form.Controls.Find("toolStrip", true).Single();
                // Сервис > Настройки программы... > "Показывать подписи кнопок" > OK
                using (var preferences = new PreferenceForm())
                {
                    preferences.Show();
                    ((CheckBox)preferences.Controls.Find("cShowStatusBarCheckBox", true).Single()).Checked = true;
                    ((Button)preferences.Controls.Find("ok_button", true).Single()).PerformClick();
                }
                Assert.Equal(ToolStripItemDisplayStyle.ImageAndText, toolbar.Items[0].DisplayStyle);
                Assert.Equal(global::Localization.LocString.KeyToString("MENU_FILE_NEW"), toolbar.Items[0].Text);
                // Сервис > Настройки конфигуратора... > "Показывать строку состояния" off > OK
                using (var preferences = new ConfiguratorPreferenceForm())
                {
                    preferences.Show();
                    ((CheckBox)preferences.Controls.Find("showStateMenuCheckBox", true).Single()).Checked = false;
                    ((Button)preferences.Controls.Find("ok_button", true).Single()).PerformClick();
                }
                Assert.False(form.Controls.Find("statusStrip", true).Single().Visible);
            });
        }

        /// <summary>The Configurator's main window (as the program's start makes it) for a job; its handler of the user change and its forms go with it.</summary>
        private static void WithMainForm(Action<MainForm> job)
        {
            var settings = Telvanor.Configuration.Configuration.Instance;
            ApplicationManager.Instance.RegisterHardwareEventManager(new HWEventManager4());
            ApplicationManager.Instance.RegisterListenerManager(new BaseListenerManager());
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            // This is the event's backing field. If it were renamed, GetField would return null
            // and the next line would throw.
            var changeUser = typeof(Telvanor.Configuration.Configuration).GetField("ChangeUser", flags);
            object subscribers = changeUser.GetValue(settings);
            // the forms the main window registers in FormManager; each later FormManager.Initialize would make them again, on another test's model
            var descriptions = (Dictionary<Guid, FormDescription>)typeof(FormManager).GetField("_descriptions", flags).GetValue(FormManager.Instance);
            var types = (Dictionary<Guid, Type>)typeof(FormManager).GetField("_descriptionTypes", flags).GetValue(FormManager.Instance);
            var unmapped = (List<Type>)typeof(FormManager).GetField("_unmappedFromTypes", flags).GetValue(FormManager.Instance);
            // ToList takes copies, so the Clear calls in finally do not empty the snapshot.
            var keptDescriptions = descriptions.ToList();
            var keptTypes = types.ToList();
            var keptUnmapped = unmapped.ToList();
            try
            {
                using (var form = new MainForm())
                    job(form);
            }
            finally
            {
                // the main window's handler of the user change and its forms go with the window
                changeUser.SetValue(settings, subscribers);
                descriptions.Clear();
                // The maps are cleared first, so re-adding the saved keys cannot throw on a
                // duplicate key.
                keptDescriptions.ForEach(pair => descriptions.Add(pair.Key, pair.Value));
                types.Clear();
                keptTypes.ForEach(pair => types.Add(pair.Key, pair.Value));
                unmapped.Clear();
                unmapped.AddRange(keptUnmapped);
            }
        }

        [Fact]
        public void TheAddMenuOfASegmentsDeviceAddsMonitoringStationsUpToTheSegmentsCount()
        {
            using (var tab = new SystemPropertyForm())
            {
                NewConfiguration();
                var segment = (SegmentTreeNode)model.GetSegments().Single();
                CustomTreeNode mshs4 = segment.GetSegmentController();

                // the system tree's menu (view mode 101) on the МШС4: Add > the segment counter's device types
                IModelCounter counter = controller.GetCounter(mshs4.Guid);
                // View mode 101 is the system tree's menu. AddByType adds the device type set in
                // InfoKey.
                Guid add = DevFactory.Instance.GetCommandsFromCustomInfo(counter.GetInfoType(), global::Core.Commands.CommandType.AddByType, 101).Single();
                var command = (AddNode)DevFactory.Instance.GetCommand(add);
                command.InfoKey = "Объектовая станция";
                command.Count = 2;
                Assert.True(ApplicationManager.Instance.GetProgrammer().Run(command, mshs4.Guid, command.GetParametrs()));

                // Four nodes: the МШС4, the station a new configuration already has, and the two
                // stations added here.
                Assert.Equal(4, segment.Nodes.Count);
                // the devices of a segment share its node numbers: the new stations take 3 and 4, never the МШС4's 1
                Assert.Equal(new[] { 1, 2, 3, 4 }, segment.Nodes.Cast<CustomTreeNode>().Select(n => n.Info.Number).OrderBy(n => n));
                // The count still allowed after the two additions.
                Assert.Equal(12, counter.GetCanAddCount(DevFactory.Instance.GetCustomInfoTypeByKey("Объектовая станция"), segment.Guid));
                Assert.All(segment.Nodes.Cast<CustomTreeNode>(), station => Assert.True(Shows(tab, station.Guid)));
            }
        }

        [Fact]
        public void AConfigurationUserSeesTheLanguageTabOfThePreferences()
        {
            NewConfiguration();
            using (var preferences = new ConfiguratorPreferenceForm())
            {
                preferences.Show();
                TabControl tabs = preferences.Controls.OfType<Control>().SelectMany(Descendants).OfType<TabControl>().First();
                // Three tab pages, the language tab among them, for a user of the configuration.
                Assert.Equal(3, tabs.TabPages.Count);
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            // Lists the control first and then its children depth-first, so First finds the
            // outermost TabControl.
            return new[] { control }.Concat(control.Controls.OfType<Control>().SelectMany(Descendants));
        }

        /// <summary>The main window the tree panes hand model events to (FormManager.MainForm).</summary>
        internal sealed class HostForm : CustomMainForm
        {
            /// <summary>
            /// Returns an empty element so the caller has a node to use. The other overrides do
            /// nothing, since this window shows no menus or buttons.
            /// </summary>
            public override XmlNode SaveConfiguration(XmlDocument mainXmlDocument) { return mainXmlDocument.CreateElement("MainForm"); }
            public override void LoadConfiguration(XmlNode xmlConfiguration) { }
            public override void RefreshButtonsImages() { }
            public override void RefreshStateMenuLayouts() { }
            public override void RefreshGripStyle() { }
            public override void RefreshActionsStatus() { }
            public override void SaveMainForm() { }
        }
    }
}
