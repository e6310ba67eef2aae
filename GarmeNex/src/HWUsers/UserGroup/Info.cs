/*
 * Models a hardware user group: guard rights, actions for one and two readers, access zones made
 * of relays, and the partitions the group may control, plus a mapper for RowUserGroup_ver1. Access
 * zones are a list of relay Guids that the AccessZone getter prunes against the segment
 * controller's relays of type 0x0c before it formats them. Partitions go through IAllowDenyInfo,
 * where only the allow side holds data: GetAllList offers partitions that contain a device or
 * relay output, and SetAllowList and Clean keep AllowPartitions current. Prog_ver1 packs relays
 * and partitions into byte bitmasks, with bit n-1 for number n, and unpacks them again. Setters
 * that change programmed data call DropProgrammedForKSG.
 */
namespace GarmeNex.HWUsers.UserGroup
{
    using Core;
    using Core.Attributes;
    using Core.Common;
    using Core.ConfigCreation;
    using Core.Converters;
    using Core.Programmers;
    using Core.tree;
    using Core.Visualizer;
    using Engine;
    using Engine.Utils;
    using Engine.Utils.TextGenerators;
    using global::GarmeNex.Partition;
    using global::GarmeNex.TableParams;
    using Localization;
    using Localization.Attributes;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    /// <summary>
    /// Group tree object; the constructor fixes type and subtype codes and starts with simpleAction
    /// 1 and doubleAction 0.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "BSheS_8.HWUsers.UserGroup")]
    public class Info : HWUserGroup, IAllowDenyInfo, IGarbage
    {

        /// <summary>Название типа в дереве</summary>
        public static string TypeDescription()
        {
            return Localization.LocString.KeyToString("@+Группа пользователей");
        }
        #region Fields

        protected bool guardReOn;

        /// <summary>
        /// Зона доступа
        /// </summary>
        protected string accessZone;

        /// <summary>
        /// Действие на взятие/снятие с одного считывателя
        /// </summary>
        protected byte simpleAction;

        /// <summary>
        /// Действие на взятие/снятие с двух считывателей
        /// </summary>
        protected byte doubleAction;

        /// <summary>
        /// Право на взятие
        /// </summary>
        protected bool guardOn = true;

        /// <summary>
        /// Право на снятие
        /// </summary>
        protected bool guardOff = true;

        /// <summary>
        /// Право на сброс тревог
        /// </summary>
        protected bool resetAlarm = true;

        /// <summary>
        /// Caption fields start as localized texts; razdels is rebuilt on every read of Razdels.
        /// </summary>
        protected string allRazdels = LocString.KeyToString("@+UserGroup_InfoID58");
        protected string allRelayGroups = LocString.KeyToString("@+UserGroup_InfoID57");
        protected string razdels = LocString.KeyToString("@+BSheS-8_InfoID59");
        protected string relayGroups = LocString.KeyToString("@+BSheS-8_InfoID59");

        /// <summary>
        /// Guids of relay nodes that form the group's access zones. ObjToMap counts only relays of
        /// type 12, and each read of AccessZone removes entries that fail the check in CheckZones.
        /// </summary>
        public NotifyList<Guid> AccessZones = new NotifyList<Guid>();
        #endregion


        #region Constructor

        /// <summary>
        /// Конструктор.
        /// </summary>
        protected Info()
        {
            type = 0xFF;
            subType = 0x72;
            simpleAction = 1;
            doubleAction = 0;
        }

        #endregion


        #region Properities

        /// <summary>
        /// Reads and writes the number field directly rather than base.Number; it is read-only only
        /// in the grid.
        /// </summary>
        [CategoryLoc("@+BaseRelayID87")]
        [DisplayNameLoc("@+BaseRelayID677")]
        [ReadOnly(true)]
        [Core.Attributes.PropertyOrder(120)]
        public override int Number
        {
            get { return number; }
            set { number = value; }
        }

        /// <summary>
        /// Разделы группы
        /// </summary>
        [Editor(typeof(global::GarmeNex.Trail.editor), typeof(UITypeEditor))]
        [Core.Attributes.PropertyOrder(200)]
        [CategoryLoc("@+IntegralUserGroupID115")]
        [DisplayNameLoc("@+IntegralUserGroupID968")]
        [DescriptionLoc("@+IntegralUserGroupID1161")]
        [XmlIgnore]
        public string Razdels
        {
            // Both accessors rebuild the text from the allow list through SetRazdelsText, so a
            // string passed to the setter is overwritten at once.
            get
            {
                razdels = SetRazdelsText();
                return razdels;
            }
            set
            {
                razdels = value;
                razdels = SetRazdelsText();
            }
        }

        /// <summary>
        /// Hidden from the grid; each change calls DropProgrammedForKSG.
        /// </summary>
        [Browsable(false)]
        public override bool ForsedOffGuard
        {
            get
            {
                return forsedOffGuard;
            }
            set
            {
                forsedOffGuard = value;
                DropProgrammedForKSG();
            }
        }

        /// <summary>
        /// RelayGroupOff and RelayGroupStop only forward to the base; the overrides change
        /// attributes alone and keep both hidden.
        /// </summary>
        [CategoryLoc("@+Права на выходы", 5)]
        [Browsable(false)]
        [Core.Attributes.PropertyOrder(500)]
        public override bool RelayGroupOff
        {
            get
            {
                return base.RelayGroupOff;
            }
            set
            {
                base.RelayGroupOff = value;
            }
        }

        [Core.Attributes.PropertyOrder(505)]
        [CategoryLoc("@+Права на выходы", 5)]
        [Browsable(false)]
        public override bool RelayGroupStop
        {
            get
            {
                return base.RelayGroupStop;
            }
            set
            {
                base.RelayGroupStop = value;
            }
        }

        /// <summary>
        /// Зона доступа
        /// </summary>
        [Editor(typeof(AccessZoneDropDownEditor), typeof(UITypeEditor))]
        [DisplayNameLoc("@+UserGroup_InfoID469")]
        [Core.Attributes.PropertyOrder(300)]
        [CategoryLoc("@+UserGroup_InfoID144")]
        public string AccessZone
        {
            // Reading has a side effect, because CheckZones may remove entries from AccessZones.
            // The setter only stores accessZone, and the getter never reads that field.
            get
            {
                return CheckZones();
            }
            set
            {
                accessZone = value;
                DropProgrammedForKSG();
            }
        }

        /// <summary>
        /// Действие на взятие/снятие с одного считывателя
        /// </summary>
        [TypeConverter(typeof(ActionTypeConverter))]
        [DisplayNameLoc("@+UserGroup_InfoID758")]
        [CategoryLoc("@+UserGroup_InfoID162")]
        public byte SimpleAction
        {
            get
            {
                return simpleAction;
            }
            // Any value above 3 is stored as 4, keeping the range 0 to 4, the five codes
            // ActionTypeConverter lists; for example 9 becomes 4 and 2 stays 2.
            set
            {
                simpleAction = value;
                if (simpleAction > 3)
                {
                    simpleAction = 4;
                }
                DropProgrammedForKSG();
            }
        }

        /// <summary>
        /// Действие на взятие/снятие с двух считывателей
        /// </summary>
        [DisplayNameLoc("@+IntegralUserGroupID391")]
        [TypeConverter(typeof(ActionTypeConverter))]
        [CategoryLoc("@+UserGroup_InfoID162")]
        public byte DoubleAction
        {
            get
            {
                return doubleAction;
            }
            // Same clamp as SimpleAction: 200 is stored as 4, and 0 to 4 are kept as given.
            set
            {
                doubleAction = value;
                if (doubleAction > 3)
                {
                    doubleAction = 4;
                }
                DropProgrammedForKSG();
            }
        }

        #endregion



        public override void DropStartIfHas()
        {
        }


        #region Fields

        [CategoryLoc("@+Отладка")]
        [ReadOnly(true)]
        [Core.Attributes.PropertyOrder(110)]
        [DisplayNameLoc("@+Relay_InfoID981")]
        public override int ViewMode
        {
            get { return viewMode; }
            set { viewMode = value; }
        }

        #endregion


        #region Flags

        /// <summary>
        /// ConfigEnable and ConfigIdentific are always false for a group.
        /// </summary>
        [Browsable(false)]
        public override bool ConfigEnable
        {
            get { return false; }
        }

        [Browsable(false)]
        public override bool ConfigIdentific
        {
            get { return false; }
        }

        #endregion



        /// <summary>
        /// Maps Number to Guid for each child of the segment controller that is a relay of
        /// LocalRelayType 0x0c, then drops every AccessZones entry whose node is gone or whose
        /// Number is not in that map. Example: zones pointing at relays 1 and 5, where only relay 1
        /// has type 0x0c, leave one entry and the text for relay 1.
        /// </summary>
        private string CheckZones()
        {
            DataController dataController = ApplicationManager.Instance.GetDataController();
            CustomTreeNode parent = dataController.GetSegmentControllerNode(Owner.SegmentGuid);
            // With no controller node the localized none text is returned and AccessZones is left
            // as it is.
            if (parent == null) return LocString.KeyToString("@+Нет");
            Dictionary<int, Guid> relays_num_guid = new Dictionary<int, Guid>();
            foreach (CustomTreeNode childNode in parent.Nodes)
            {
                global::GarmeNex.Relays.Info relay = childNode.Info as global::GarmeNex.Relays.Info;
                if (relay != null && relay.LocalRelayType == 0x0c)
                    relays_num_guid.Add(relay.Number, relay.Owner.Guid);
            }
            // Bad entries are gathered first and removed in a second loop, so the list does not
            // change while it is being enumerated.
            var badRelays = new List<Guid>();
            foreach (var relay in AccessZones)
            {
                var relayNode = dataController.GetNode(this, relay);
                if (relayNode == null || relays_num_guid.ContainsKey(relayNode.Info.Number) == false) badRelays.Add(relay);
            }

            foreach (var badRelay in badRelays)
            {
                AccessZones.Remove(badRelay);
            }
            if (AccessZones.Count == 0) return LocString.KeyToString("@+Нет");
            // Each remaining relay's Number is formatted with the same localized template and
            // appended in list order, with no separator beyond what the template holds.
            StringBuilder builder = new StringBuilder();
            foreach (var relay in AccessZones)
            {
                builder.Append(string.Format(LocString.KeyToString("@+UserGroup_InfoID461"),
                          dataController.GetNode(this, relay).Info.Number));
            }
            return builder.ToString();

        }

        #region IAllowDenyInfo Members

        /// <summary>
        /// Only the allow side has storage: DenyClear and SetDenyList do nothing, and GetDenyList
        /// returns a new empty list on each call.
        /// </summary>
        public void AllowClear()
        {
            AllowPartitions.Clear();
        }

        public void DenyClear()
        {
        }

        /// <summary>
        /// The local mode is the AllowMode value kept by the base class.
        /// </summary>
        public int GetLocalMode()
        {
            return AllowMode;
        }

        public bool IsDenyShow()
        {
            return false;
        }

        public NotifyList<IndicatedItem> GetAllowList()
        {
            return AllowPartitions;
        }

        public NotifyList<IndicatedItem> GetDenyList()
        {
            return new NotifyList<IndicatedItem>();
        }

        /// <summary>
        /// Lists the partitions that can be allowed: those that hold at least one device or relay
        /// output under the segment controller.
        /// </summary>
        public List<CustomTreeNode> GetAllList()
        {
            DataController dataController = ApplicationManager.Instance.GetDataController();
            CustomTreeNode parent = dataController.GetSegmentControllerNode(this, Owner.Segment.Guid);
            List<DeviceTreeNode> devicesNodes = new List<DeviceTreeNode>();
            List<RelayOutputNode> relayNodes = new List<RelayOutputNode>();
            Dictionary<int, CustomTreeNode> partitionsNodes = new Dictionary<int, CustomTreeNode>();
            // Partition nodes are keyed by Number, and device and relay output children are
            // gathered separately.
            foreach (CustomTreeNode childNode in parent.Nodes)
            {
                if (childNode is LocalPartitionTreeNode)
                {
                    partitionsNodes.Add(childNode.Info.Number, childNode);
                }
                else if (childNode is DeviceTreeNode)
                {
                    devicesNodes.Add(childNode as DeviceTreeNode);
                }
                else if (childNode is RelayOutputNode)
                {
                    relayNodes.Add(childNode as RelayOutputNode);
                }
            }
            List<CustomTreeNode> result = new List<CustomTreeNode>();

            // Device partitions come first, then relay partitions, and each is removed from the
            // map once added, so it appears once. Example: devices in partitions 2, 2 and 5 and
            // relays in 5 and 7 give 2, 5, 7; a partition holding neither is never offered.
            foreach (var deviceNode in devicesNodes)
            {
                var num = deviceNode.GetDeviceInfo().LocalPartition;
                if (partitionsNodes.ContainsKey(num))
                {
                    result.Add(partitionsNodes[num]);
                    partitionsNodes.Remove(num);
                }
            }
            foreach (var relayNode in relayNodes)
            {
                var num = ((global::GarmeNex.Relays.Info)relayNode.Info).LocalPartition;
                if (partitionsNodes.ContainsKey(num))
                {
                    result.Add(partitionsNodes[num]);
                    partitionsNodes.Remove(num);
                }
            }
            return result;
        }

        /// <summary>
        /// Copies the items into the existing AllowPartitions rather than swapping the reference,
        /// so code holding that list sees the new contents.
        /// </summary>
        public void SetAllowList(NotifyList<IndicatedItem> allowList)
        {
            AllowPartitions.Clear();
            AllowPartitions.AddRange(allowList);
        }

        public void SetDenyList(NotifyList<IndicatedItem> denyList)
        {
        }

        /// <summary>
        /// No item is ever blocked for a group.
        /// </summary>
        public IEnumerable<Guid> GetBlockedItems()
        {
            return new List<Guid>();
        }

        public bool ShowDeviceInConfigurator()
        {
            return false;
        }

        /// <summary>
        /// The owner's decorated text followed by a localized partitions label.
        /// </summary>
        public string GetCaption()
        {
            return string.Format("{0}: {1}", TextDecorator.Run(Owner), LocString.KeyToString("@+IntegralUserGroupID115-"));
        }

        public string GetAllowText()
        {
            return LocString.KeyToString("@+AllowPartitions");
        }

        /// <summary>
        /// Empty because groups have no deny list.
        /// </summary>
        public string GetDenyText()
        {
            return "";
        }

        public string GetAllListText()
        {
            return LocString.KeyToString("@+AllListPartitions");
        }

        /// <summary>
        /// The list editor is always enabled for groups.
        /// </summary>
        public bool Enabled()
        {
            return true;
        }

        /// <summary>
        /// Auto-adding to the allow list is always off.
        /// </summary>
        public bool IsAutoAddAllowListEnabled()
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Removes allowed partitions whose node no longer exists, gathering them first and
        /// removing them in a second pass.
        /// </summary>
        public void Clean()
        {
            DataController dataController = ApplicationManager.Instance.GetDataController();
            var notExist = new List<IndicatedItem>();
            foreach (var allowPartition in AllowPartitions)
            {
                if (dataController.GetNode(this, allowPartition.Guid) == null)
                {
                    notExist.Add(allowPartition);
                }
            }

            foreach (var item in notExist)
            {
                AllowPartitions.Remove(item);
            }
        }

        /// <summary>
        /// Shared by both Razdels accessors, so the text always follows the current allow list.
        /// </summary>
        private string SetRazdelsText()
        {
            return TextEditor.SetAllowDenyLinksText(this);
        }
    }

    /// <summary>
    /// Captions for action codes 0 to 4, the range the SimpleAction and DoubleAction setters clamp
    /// to.
    /// </summary>
    class ActionTypeConverter : BaseByteToStringConverter
    {
        public override void FillModes()
        {
            modes.Add(0x00, LocString.KeyToString("@+UserGroup_InfoID310"));
            modes.Add(0x01, LocString.KeyToString("@+UserGroup_InfoID1065"));
            modes.Add(0x02, LocString.KeyToString("@+IntegralUserGroupID1019"));
            modes.Add(0x03, LocString.KeyToString("@+LonPartition_InfoID845"));
            modes.Add(0x04, LocString.KeyToString("@+HotKeyExpandableObjectConverterID662"));
        }
    }

    /// <summary>
    /// Converts between a group Info and a RowUserGroup_ver1 row, using byte bitmasks for relays
    /// and partitions.
    /// </summary>
    [XmlRoot(Namespace = "BSheS_8.HWUsers.UserGroup")]
    public class Prog_ver1
    {
        readonly DataController dc = ApplicationManager.Instance.GetDataController();

        public DataMap ObjToMap(DataMapTable table, Info info, Dictionary<int, Partition.Info> allPartitions)
        {
            // The four guard rights come from the base class properties.
            global::GarmeNex.TableParams.RowUserGroup_ver1 row = table.CreateRow() as global::GarmeNex.TableParams.RowUserGroup_ver1;
            row.GuardOn = info.GroupGuardOn;
            row.GuardOff = info.GroupGuardOff;
            row.ResetAlarm = info.GroupResetAlarm;
            row.GuardReOn = info.GroupGuardReOn;

            // Each access-zone relay of type 12 sets bit Number-1; relays 1 and 2 give 0b11, which
            // is 3. Missing nodes and other relay types add nothing.
            byte writeData = 0;
            foreach (var zone in info.AccessZones)
            {
                var relayNode = this.dc.GetNode(this, zone);
                var relay = relayNode == null ? null : relayNode.Info as global::GarmeNex.Relays.Info;
                if (relay != null && relay.LocalRelayType == 12)
                {
                    writeData |= (byte)(1 << (relay.Number - 1));
                }
            }
            row.RelayList = writeData;
            row.SimpleAction = info.SimpleAction;
            row.DoubleAction = info.DoubleAction;

            // Each allowed partition whose Number is a key in allPartitions sets bit Number-1;
            // partitions 1 and 3 give 0b101, which is 5.
            byte partitionMask = 0;
            foreach (var allowPartition in info.AllowPartitions)
            {
                int num = this.dc.GetNode(this, allowPartition.Guid).Info.Number;
                if (allPartitions.ContainsKey(num))
                {
                    partitionMask |= (byte)(1 << (num - 1));
                }
            }
            row.PartitionList = partitionMask;
            // The AccessZone flag is set only when some relay bit is on; otherwise it stays as
            // CreateRow left it.
            if (row.RelayList > 0)
            {
                row.AccessZone = true;
            }

            return row;
        }


        /// <summary>
        /// Every set bit needs an entry in partitionList or relayList under its number. Items are
        /// appended to the group's lists without clearing them first.
        /// </summary>
        public void MapToObj(global::GarmeNex.TableParams.RowUserGroup_ver1 row, Bshes8HWUserGroupTreeNode group, Dictionary<int, CustomTreeNode> partitionList,
           Dictionary<int, CustomTreeNode> relayList)
        {
            var info = (Info)group.Info;
            info.GroupGuardOn = row.GuardOn;
            info.GroupGuardOff = row.GuardOff;
            info.GroupResetAlarm = row.ResetAlarm;
            info.GroupGuardReOn = row.GuardReOn;
            // Bits 0 to 7 map to partitions 1 to 8: PartitionList 5 adds partitions 1 and 3 to the
            // allow list.
            for (int j = 1; j <= 8; j++)
            {
                if ((row.PartitionList & (byte)(1 << (j - 1))) == (byte)(1 << (j - 1)))
                {
                    var node = partitionList[j];
                    group.GroupInfo.AllowPartitions.Add(new IndicatedItem(node.Guid));
                }
            }
            // Only bits 0 and 1 are read, so only relays 1 and 2 can come back as access zones.
            for (int j = 1; j <= 2; j++)
            {
                if ((row.RelayList & (byte)(1 << (j - 1))) == (byte)(1 << (j - 1)))
                {
                    var node = relayList[j];
                    ((Info)group.Info).AccessZones.Add(node.Guid);
                }
            }
            // Assigned through the properties, so values above 3 become 4 and each assignment
            // calls DropProgrammedForKSG.
            info.SimpleAction = row.SimpleAction;
            info.DoubleAction = row.DoubleAction;
        }
    }

    /// <summary>
    /// Sets only the Key, hwusergroup, on the base visualiser.
    /// </summary>
    [XmlRoot(Namespace = "BSheS_8.HWUsers.UserGroup")]
    class Visualiser : BaseVisualiser
    {
        public Visualiser()
        {
            Key = "hwusergroup";
        }
    }
}
