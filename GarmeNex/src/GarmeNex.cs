/*
 * Registers one device family's parts with host factories: device info types, form visualisers,
 * context commands, programmers, tree nodes and event parsers. The nested Plugin does all of this,
 * and each Reg method only forwards calls to the factory it is given. The same Info classes are
 * the keys throughout, so a type added in RegInfos is paired with its visualiser, commands,
 * programmers and tree node by the later methods. Plugin has no fields and keeps no state between
 * calls, and its Dispose and Initialize bodies are empty.
 */
namespace GarmeNex
{
    using System;
    using System.Collections.Generic;
    using Core;
    using Core.Commands;
    using Core.tree;
    using Core.tree.TreeBuilders;
    using Core.Visualizer;
    using global::GarmeNex.Commands;
    using global::GarmeNex.Commands.DeviceManagement;
    using global::GarmeNex.Commands.Relay;
    using global::GarmeNex.Events;
    using global::GarmeNex.Plugins.Monitoring.Events;
    using global::GarmeNex.Programmers;

    /// <summary>
    /// Only a container for the nested Plugin; it has no members of its own besides an empty
    /// constructor.
    /// </summary>
    class GarmeNex
    {
        public GarmeNex()
        {
        }

        /// <summary>
        /// Implements both IPlugin and IDisposable but has no fields, so every result comes from
        /// the arguments each Reg method receives.
        /// </summary>
        public class Plugin : IPlugin, IDisposable
        {
            #region Регитсрации
            /// <summary>
            /// The first five calls pass a display name followed by two integers, and the last six
            /// pass only a name. The integers go to RegisterCustomInfo unchanged, and nothing here
            /// gives their meaning.
            /// </summary>
            public void RegInfos(IDevFactory devFactory)
            {
                // root, system and segment all pass 253 as the first integer, with 0, 1 and 2 as
                // the second. They differ only in that second value, so a new entry in this group
                // needs a pair not already used.
                devFactory.RegisterCustomInfo<root.CustomInfo>("root", 253, 0);

                devFactory.RegisterCustomInfo<system.CustomInfo>("Система МШС", 253, 1);
                devFactory.RegisterCustomInfo<segment.CustomInfo>("Сегмент", 253, 2);
                devFactory.RegisterCustomInfo<Info>("МШС4", 22, 4);
                devFactory.RegisterCustomInfo<global::GarmeNex.Plugins.Monitoring.Strelets_monitoring.Info>("Объектовая станция", 0x1B, 1);


                // These six info types are registered by name alone. The strings are passed
                // exactly as written, Cyrillic text included, so renaming one changes what the
                // factory receives.
                devFactory.RegisterCustomInfo<global::GarmeNex.Relays.Info>("StandartMheS_4Relay");
                devFactory.RegisterCustomInfo<global::GarmeNex.Partition.Info>("Telvenia4Partition");
                devFactory.RegisterCustomInfo<global::GarmeNex.Trail.Info>("Telvenia4Trail");
                devFactory.RegisterCustomInfo<global::GarmeNex.HWUsers.UserGroup.Info>("Группа пользователей БШС-8");
                devFactory.RegisterCustomInfo<global::GarmeNex.HWUsers.SystemUserGroup.Info>("Группа системных пользователей");
                devFactory.RegisterCustomInfo<global::GarmeNex.HWUsers.User.Info>("Пользователь БШС-8");
            }

            /// <summary>
            /// Each call pairs an info type with a visualiser class, and every pairing here uses
            /// VisualiserTypeEnum.Form. The type arguments are the only thing that differs from one
            /// line to the next.
            /// </summary>
            public void RegVisualisers(IDevFactory devFactory)
            {
                devFactory.RegisterVisualiser<root.CustomInfo, root.Visualiser>(VisualiserTypeEnum.Form);
                devFactory.RegisterVisualiser<system.CustomInfo, system.Visualiser>(VisualiserTypeEnum.Form);
                devFactory.RegisterVisualiser<global::GarmeNex.segment.CustomInfo, global::GarmeNex.segment.Visualiser>(VisualiserTypeEnum.Form);
                devFactory.RegisterVisualiser<Info, Visualiser>(VisualiserTypeEnum.Form);
                devFactory.RegisterVisualiser<global::GarmeNex.Plugins.Monitoring.Tandem.Info, global::GarmeNex.Plugins.Monitoring.Tandem.Visualiser>(VisualiserTypeEnum.Form);
                devFactory.RegisterVisualiser<global::GarmeNex.Plugins.Monitoring.Strelets_monitoring.Info, global::GarmeNex.Plugins.Monitoring.Strelets_monitoring.Visualiser>(VisualiserTypeEnum.Form);
                devFactory.RegisterVisualiser<global::GarmeNex.Relays.Info, global::GarmeNex.Relays.Visualiser>(VisualiserTypeEnum.Form);
                devFactory.RegisterVisualiser<global::GarmeNex.Partition.Info, global::GarmeNex.Partition.Visualiser>(VisualiserTypeEnum.Form);
                devFactory.RegisterVisualiser<global::GarmeNex.Trail.Info, global::GarmeNex.Trail.Visualiser>(VisualiserTypeEnum.Form);
                devFactory.RegisterVisualiser<global::GarmeNex.HWUsers.UserGroup.Info, global::GarmeNex.HWUsers.UserGroup.Visualiser>(VisualiserTypeEnum.Form);
                // SystemUserGroup.Info is paired with the UserGroup visualiser class, so both
                // group kinds are shown with the same form type.
                devFactory.RegisterVisualiser<global::GarmeNex.HWUsers.SystemUserGroup.Info, global::GarmeNex.HWUsers.UserGroup.Visualiser>(VisualiserTypeEnum.Form);
                devFactory.RegisterVisualiser<global::GarmeNex.HWUsers.User.Info, global::GarmeNex.HWUsers.User.Visualiser>(VisualiserTypeEnum.Form);

            }

            /// <summary>
            /// Each registration names the info type a command attaches to and the command class,
            /// then passes an id, a description string, a CommandType, one integer or a list of
            /// integers, and sometimes a second integer and an enabler name. Most ids come from
            /// Guid.NewGuid(), so they change every time this method runs. Only the five literal
            /// GUIDs stay the same from run to run, so they are the only ones another part of the
            /// code can look a command up by.
            /// </summary>
            public void RegCommands(IDevFactory devFactory, Core.Common.ApplicationType appType)
            {
                // These keys live in locals because each is reused. ServerGetSerialInformation
                // serves GetProgrammVersion for two info types, and removeKey serves both
                // HWUserRemove registrations.
                string ServerWriteFileDescription = "@+CorePluginsID1061";
                string ServerGetSerialInformation = "@+CorePluginsID897";
                string removeKey = "@+BSL240ID1150";
                string clearDescription = "@+CorePluginsID802";
                devFactory.RegisterCustomCommand<global::GarmeNex.system.CustomInfo, BuildSegment>(Guid.NewGuid(), "@+CorePluginsID1071", CommandType.Programm, 1, 10);//@+CorePluginsID1071 = Конфигурировать сегмент
                devFactory.RegisterCustomCommand<Info, global::GarmeNex.Commands.Programm>(Guid.NewGuid(), "@+RROP-LONID451", CommandType.Programm, 1, 10);//@+RROP-LONID451 = Программа
                devFactory.RegisterCustomCommand<Info, global::GarmeNex.Commands.Clear>(Guid.NewGuid(), clearDescription, CommandType.Programm, 1, 20);//@+CorePluginsID802 = Очистить
                // SyncTime uses the same CommandType and integers (1, 10) as Programm above; only
                // its description key and class differ.
                devFactory.RegisterCustomCommand<Info, global::GarmeNex.Commands.SyncTime>(Guid.NewGuid(), "@+BSL240ID1048", CommandType.Programm, 1, 10);
                devFactory.RegisterCustomCommand<Info, global::GarmeNex.Commands.LoadProgramm>(new System.Guid("{8e2b6f5c-93a4-4c1e-b1b7-5a0d3c6f2e41}"), ServerWriteFileDescription, CommandType.FirmWareLoad, 1, 10);
                // For Info, GetProgrammVersion is registered as FirmWareLoad. The registration of
                // the same class for the monitoring station further down uses
                // CommandType.Programm.
                devFactory.RegisterCustomCommand<Info, global::GarmeNex.Commands.GetProgrammVersion>(Guid.NewGuid(), ServerGetSerialInformation, CommandType.FirmWareLoad, 1, 20);
                devFactory.RegisterCustomCommand<Info, global::GarmeNex.Commands.ReadMemory>(Guid.NewGuid(), "MENU_READ_MEMORY", CommandType.Programm, 1, 30);
                devFactory.RegisterCustomCommand<Info, Engine.Commands.ReadSettings>(Guid.NewGuid(), "MENU_READ_SETTINGS", CommandType.Programm, 1, 30);
                // Here a List<int> takes the place of the single integer used above. The segment
                // commands pass 1 and 101.
                devFactory.RegisterCustomCommand<segment.CustomInfo, Engine.Commands.SynchronizeSegment>(Guid.NewGuid(), "MENU_SYNCHRONIZE_SEGMENT", CommandType.Programm, new List<int> { 1, 101 });






                devFactory.RegisterCustomCommand<Info, global::GarmeNex.Commands.AddHWUserGroup>(new System.Guid("{23DE129C-9885-4f4e-AA97-371D2D763573}"), "@+Группа пользователей", CommandType.Add, 5);
                devFactory.RegisterCustomCommand<segment.CustomInfo, Engine.Commands.AddNode>(new System.Guid("{6D0C2B8E-3F1A-4C57-9E2D-8B4F7A1C5E90}"), "@+Прибор", CommandType.AddByType, new List<int> { 1, 101 });
                devFactory.RegisterCustomCommand<global::GarmeNex.HWUsers.UserGroup.Info, global::GarmeNex.Commands.AddHWUser>(new System.Guid("{CC3CFE37-C070-4080-B3F5-3FA831B123AC}"), "@+Пользователь", CommandType.Add, 5);
                // For a user group, HWUserRemove stops after the integer 5. The user variant on
                // the next line adds 10 and the enabler name "DeleteCommandEnabler".
                devFactory.RegisterCustomCommand<global::GarmeNex.HWUsers.UserGroup.Info, global::GarmeNex.Commands.Remove.HWUserRemove>(Guid.NewGuid(), removeKey, CommandType.Remove, 5);
                devFactory.RegisterCustomCommand<global::GarmeNex.HWUsers.User.Info, global::GarmeNex.Commands.Remove.HWUserRemove>(Guid.NewGuid(), removeKey, CommandType.Remove, 5, 10, "DeleteCommandEnabler");


                // The four partition commands share the list {6, 8}, and their trailing integer
                // rises 10, 20, 30, 40. Three name "GuardCommandEnabler"; the reset command passes
                // an empty string instead.
                devFactory.RegisterCustomCommand<global::GarmeNex.Partition.Info, global::GarmeNex.Commands.Partition.ManagmentSetOnGuardCommand>(new System.Guid("{70397BEB-68D3-4263-8FEF-766C6A9B3657}"), "@+RROP-LONID917", CommandType.Management, new List<int>() { 6, 8 }, 10, "GuardCommandEnabler");
                devFactory.RegisterCustomCommand<global::GarmeNex.Partition.Info, global::GarmeNex.Commands.Partition.ManagmentGuardOffCommand>(Guid.NewGuid(), "@+RROP-LONID219", CommandType.Management, new List<int>() { 6, 8 }, 20, "GuardCommandEnabler");
                devFactory.RegisterCustomCommand<global::GarmeNex.Partition.Info, global::GarmeNex.Commands.Partition.ManagmentResetFireAndBreakCommand>(Guid.NewGuid(), "@+RROP-LONID216", CommandType.Management, new List<int>() { 6, 8 }, 30, "");
                devFactory.RegisterCustomCommand<global::GarmeNex.Partition.Info, global::GarmeNex.Commands.Partition.ManagmentReGuardCommand>(Guid.NewGuid(), "@+RROP-LONID846", CommandType.Management, new List<int>() { 6, 8 }, 40, "GuardCommandEnabler");


                // The relay registrations pass only the list {6, 8}, with no trailing integer or
                // enabler name, unlike the partition and trail groups.
                devFactory.RegisterCustomCommand<global::GarmeNex.Relays.Info, global::GarmeNex.Commands.Relay.BSheSRelayOnCommand>(Guid.NewGuid(), "@+Включить срабатывание", CommandType.Management, new List<int>() { 6, 8 });
                devFactory.RegisterCustomCommand<global::GarmeNex.Relays.Info, global::GarmeNex.Commands.Relay.BSheSRelayOffCommand>(Guid.NewGuid(), "@+Отключить срабатывание", CommandType.Management, new List<int>() { 6, 8 });
                devFactory.RegisterCustomCommand<global::GarmeNex.Relays.Info, BSheSRelaysOnCommand>(Guid.NewGuid(), "@+BSheS-8ID222", CommandType.Management, new List<int>() { 6, 8 });
                devFactory.RegisterCustomCommand<global::GarmeNex.Relays.Info, BSheSRelaysOffCommand>(Guid.NewGuid(), "@+BSheS-8ID224", CommandType.Management, new List<int>() { 6, 8 });

                // The trail commands use {0x65, 8}; 0x65 is 101, the same value that appears in
                // the segment lists. All four name "AddressCommandEnabler", and their trailing
                // integers run 10, 20, 30, 40.
                devFactory.RegisterCustomCommand<global::GarmeNex.Trail.Info, BypassOn>(Guid.NewGuid(), "@+StreletcID474", CommandType.Bypass, new List<int>() { 0x65, 8 }, 10, "AddressCommandEnabler");
                devFactory.RegisterCustomCommand<global::GarmeNex.Trail.Info, BypassOff>(Guid.NewGuid(), "@+StreletcID325", CommandType.Bypass, new List<int>() { 0x65, 8 }, 20, "AddressCommandEnabler");
                devFactory.RegisterCustomCommand<global::GarmeNex.Trail.Info, Testing>(Guid.NewGuid(), "@+BSL240ID1114", CommandType.Management, new List<int>() { 0x65, 8 }, 30, "AddressCommandEnabler");


                devFactory.RegisterCustomCommand<global::GarmeNex.Trail.Info, AlarmReset>(Guid.NewGuid(), "@+StreletcID1020", CommandType.Management, new List<int>() { 0x65, 8 }, 40, "AddressCommandEnabler");

                // The Programm and GetProgrammVersion classes already registered for Info are
                // registered again for the monitoring station info type, so one command class
                // serves two device types.
                devFactory.RegisterCustomCommand<global::GarmeNex.Plugins.Monitoring.Strelets_monitoring.Info, global::GarmeNex.Commands.Programm>(Guid.NewGuid(), "@+RROP-LONID451", CommandType.Programm, 1, 10);
                devFactory.RegisterCustomCommand<global::GarmeNex.Plugins.Monitoring.Strelets_monitoring.Info, global::GarmeNex.Commands.GetProgrammVersion>(Guid.NewGuid(), ServerGetSerialInformation, CommandType.Programm, 1, 10);

            }

            /// <summary>
            /// Each of the four info types gets two programmers: one under "default" and one under
            /// the static Version of its versioned class. Strelets_monitoring and Tandem share
            /// BaseProgMonitoring as their default.
            /// </summary>
            public void RegProgrammers(IDevFactory devFactory)
            {
                devFactory.RegisterProgrammer<segment.CustomInfo, segment.BaseSegmentProg>("default");
                devFactory.RegisterProgrammer<segment.CustomInfo, segment.Prog_ver1>(segment.Prog_ver1.Version);
                devFactory.RegisterProgrammer<Info, BaseProg>("default");
                devFactory.RegisterProgrammer<Info, global::GarmeNex.Programmers.Prog_ver1>(global::GarmeNex.Programmers.Prog_ver1.Version);
                devFactory.RegisterProgrammer<global::GarmeNex.Plugins.Monitoring.Strelets_monitoring.Info, global::GarmeNex.Plugins.Monitoring.BaseProgMonitoring>("default");
                devFactory.RegisterProgrammer<global::GarmeNex.Plugins.Monitoring.Strelets_monitoring.Info, global::GarmeNex.Plugins.Monitoring.Strelets_monitoring.Prog__ver1>(global::GarmeNex.Plugins.Monitoring.Strelets_monitoring.Prog__ver1.Version);
                devFactory.RegisterProgrammer<global::GarmeNex.Plugins.Monitoring.Tandem.Info, global::GarmeNex.Plugins.Monitoring.BaseProgMonitoring>("default");
                devFactory.RegisterProgrammer<global::GarmeNex.Plugins.Monitoring.Tandem.Info, global::GarmeNex.Plugins.Monitoring.Tandem.Prog__ver1>(global::GarmeNex.Plugins.Monitoring.Tandem.Prog__ver1.Version);

            }

            /// <summary>
            /// The first block maps the root info and the Core.DeviceTypes base types to tree node
            /// classes. The second block maps this family's relay, partition, trail and hardware
            /// user types to their own node classes.
            /// </summary>
            public void RegTreeNodesForInfo(IDevFactory devFactory)
            {
                devFactory.RegisterTreeNodeForInfo<root.CustomInfo, RootTreeNode>();
                devFactory.RegisterTreeNodeForInfo<Core.DeviceTypes.System, Core.tree.SystemTreeNode>();
                devFactory.RegisterTreeNodeForInfo<Core.DeviceTypes.Segment, Core.tree.SegmentTreeNode>();
                devFactory.RegisterTreeNodeForInfo<Core.DeviceTypes.SegmentController, SegmentControlTreeNode>();
                devFactory.RegisterTreeNodeForInfo<Core.DeviceTypes.LonDevice, Core.tree.SegmentDevTreeNode>();

                devFactory.RegisterTreeNodeForInfo<global::GarmeNex.Relays.Info, RelayOutputNode>();
                devFactory.RegisterTreeNodeForInfo<global::GarmeNex.Partition.Info, Bshes8PartitionTreeNode>();
                devFactory.RegisterTreeNodeForInfo<global::GarmeNex.Trail.Info, Bshes8TrailTreeNode>();
                devFactory.RegisterTreeNodeForInfo<global::GarmeNex.HWUsers.User.Info, Bshes8HWUserTreeNode>();
                devFactory.RegisterTreeNodeForInfo<global::GarmeNex.HWUsers.UserGroup.Info, Bshes8HWUserGroupTreeNode>();
                devFactory.RegisterTreeNodeForInfo<global::GarmeNex.HWUsers.SystemUserGroup.Info, SYSUserGroupTreeNode>();


            }


            /// <summary>
            /// Each call gives one number or two numbers, then a builder type and a parser
            /// instance; some calls add a device Type at the end. The regions group codes by topic
            /// rather than in numeric order. The partition codes 24–30 sit after the user codes
            /// 31–56, and 57–71 also fall under Партиции.
            /// </summary>
            public void RegEventParser(Core.Events.IEventParserFactory parserFactory)
            {
                #region ShleifEvents
                // Read as inclusive bounds, the GUARD calls cover 0 through 78 and 88 through 116
                // with no gaps, while 79 to 87 have no GUARD entry. Keep this chaining in mind
                // when moving a bound.
                parserFactory.Register(0, 4, BuilderTypeEnum.GUARD, new Scheme2EventParser());
                parserFactory.Register(5, BuilderTypeEnum.GUARD, new AlarmEventParser());
                // BaseBshesEventParser is registered for many separate spans, such as 6–7, 16–23
                // and 32–41, each with its own new instance.
                parserFactory.Register(6, 7, BuilderTypeEnum.GUARD, new BaseBshesEventParser());
                parserFactory.Register(8, 15, BuilderTypeEnum.GUARD, new AlarmEventParser());
                parserFactory.Register(16, 23, BuilderTypeEnum.GUARD, new BaseBshesEventParser());
                #endregion

                #region HwUsers
                parserFactory.Register(31, BuilderTypeEnum.GUARD, new BshesEvent31Parser());
                parserFactory.Register(32, 41, BuilderTypeEnum.GUARD, new BaseBshesEventParser());
                parserFactory.Register(42, 47, BuilderTypeEnum.GUARD, new NoPathDescriptionEventParser());
                parserFactory.Register(48, 55, BuilderTypeEnum.GUARD, new BaseBshesEventParser());
                parserFactory.Register(56, BuilderTypeEnum.GUARD, new NoPathDescriptionEventParser());
                #endregion

                #region Партиции
                parserFactory.Register(24, 26, BuilderTypeEnum.GUARD, new NoPathDescriptionEventParser());
                parserFactory.Register(27, 30, BuilderTypeEnum.GUARD, new BaseBshesEventParser());
                parserFactory.Register(57, BuilderTypeEnum.GUARD, new ProgramEventParser());
                parserFactory.Register(58, 63, BuilderTypeEnum.GUARD, new BaseBshesEventParser());
                parserFactory.Register(64, BuilderTypeEnum.GUARD, new NoPathDescriptionEventParser());
                parserFactory.Register(65, 71, BuilderTypeEnum.GUARD, new BaseBshesEventParser());
                #endregion

                #region Реле
                parserFactory.Register(72, BuilderTypeEnum.GUARD, new BshesRelayEvent72Parser());
                parserFactory.Register(73, BuilderTypeEnum.GUARD, new BshesRelayEventParser());
                // Event74Parser is registered for both 74 and 78, once for each code, with a
                // separate instance each time.
                parserFactory.Register(74, BuilderTypeEnum.GUARD, new Event74Parser());
                parserFactory.Register(75, 77, BuilderTypeEnum.GUARD, new BaseBshesEventParser());
                parserFactory.Register(78, BuilderTypeEnum.GUARD, new Event74Parser());
                #endregion

                #region Техн-сообщения
                parserFactory.Register(88, BuilderTypeEnum.GUARD, new NoPathDescriptionEventParser());
                parserFactory.Register(89, 116, BuilderTypeEnum.GUARD, new BaseBshesEventParser());
                #endregion

                // Codes 45 and 46 are also in the GUARD call for 42–47. These calls use a
                // different builder type and add Tandem.Info as the device type, so the same
                // numbers get different parsers per builder and device type.
                parserFactory.Register(45, 46, BuilderTypeEnum.DEVICE_LIST, new EventBshsCNParser(), typeof(global::GarmeNex.Plugins.Monitoring.Tandem.Info));
                #region "Мониторинг"

                // For the CLIENT builder, 45 and 46 each get their own parser class, again tied to
                // Tandem.Info.
                parserFactory.Register(45, BuilderTypeEnum.CLIENT, new Event45Parser(), typeof(global::GarmeNex.Plugins.Monitoring.Tandem.Info));
                parserFactory.Register(46, BuilderTypeEnum.CLIENT, new Event46Parser(), typeof(global::GarmeNex.Plugins.Monitoring.Tandem.Info));

                #endregion
            }

            #region IDisposable
            /// <summary>
            /// Plugin holds no fields or resources, so the empty body leaves nothing unreleased.
            /// </summary>
            public void Dispose()
            {
            }
            #endregion
            #endregion


            #region IPlugin

            /// <summary>
            /// Empty, so calling it before or after the Reg methods changes nothing the shown code
            /// depends on.
            /// </summary>
            public void Initialize()
            {

            }
            #endregion
        }
    }

}
