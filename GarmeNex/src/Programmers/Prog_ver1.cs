/*
 * Converts one main device's settings between its tree objects and binary parameter tables, in
 * both directions. The device Info has partitions, trails and relays as child nodes, and the
 * segment holds user groups with their users. GetReadDataMaps records the node and creates the
 * table containers for a read, keeping them in fields. MapToObj then unpacks each filled table
 * back into tree objects and relies on those fields and on the stored node. ObjToMap packs the
 * tree into a fresh main table and rebuilds the description tables that GetDataMaps sends along
 * with it. Clear and GetClearDataMaps share listDataMap for a reset write, and GetUserGroups and
 * GetUsers build info objects from the rows of the last read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Telvanor.Configuration;
using Core;
using Core.Common;
using Core.ConfigCreation;
using Core.DeviceTypes;
using Core.Programmers;
using Core.tree;
using DeviceCustomInfo = Core.DeviceCustomInfo;
using GarmeNex.HWUsers.User;
using GarmeNex.HWUsers.UserGroup;
using GarmeNex.Partition;
using GarmeNex.Relays;
using GarmeNex.TableParams;
using GarmeNex.Trail;
using Engine;

namespace GarmeNex.Programmers
{
    /// <summary>
    /// Programmer of version 1 for the main device; the XmlRoot attribute puts it in the
    /// GarmeNex.Programmers XML namespace when serialized.
    /// </summary>
    [XmlRoot(Namespace = "GarmeNex.Programmers")]
    public class Prog_ver1 : BaseProg
    {
        #region Fields
        // текущий объект
        protected Info info;

        // Блоки параметров
        TableParams__ver1 mainTable;
        /// <summary>
        /// User group table created by GetReadDataMaps; after a read, MapToObj and GetUserGroups
        /// iterate its rows, so it stays null until a read has been prepared.
        /// </summary>
        TableUserGroup_ver1 ugTable;
        /// <summary>
        /// User table created by GetReadDataMaps and iterated by GetUsers after a read.
        /// </summary>
        TableUser_ver1 uTable;
        /// <summary>
        /// Partition description table. It is set by GetReadDataMaps when descriptions are enabled,
        /// and rebuilt by every ObjToMap call. MapToObj iterates this field rather than the map it
        /// is handed.
        /// </summary>
        TablePartitionDescription_ver1 partitionDescriptionTable;
        /// <summary>
        /// User description table, set and read the same way as the partition description table.
        /// </summary>
        TableUserDescription_ver1 userDescriptionTable;

        public static string Version = "МШС4_version1";
        #endregion

        #region Properties
        /// <summary>
        /// Номер (версия) программатора
        /// </summary>
        /// <returns></returns>
        public override byte GetVersion()
        {
            return 1;
        }

        /// <summary>
        /// Вернуть контейнеры данных для чтения
        /// </summary>
        /// <returns></returns>
        public override List<DataMap> GetReadDataMaps(DeviceTreeNode ownerNode, bool main)
        {
            // A null owner yields a new empty list, so the shared listDataMap and the stored node
            // are left as they were.
            if (ownerNode == null)
            {
                return new List<DataMap>();
            }

            // Only nodes holding this device's Info are handled; any other kind yields an empty
            // list without touching shared state.
            if (ownerNode.Info is Info == false)
            {
                return new List<DataMap>();;
            }

            // Stored for later calls: GetDataMaps packs this node's info, and MapToObj reads
            // node.Nodes and node.ParentNode, so this method must run before them.
            node = ownerNode;

            // The returned list is the shared field itself, so a list returned by an earlier call
            // is emptied and refilled here as well.
            listDataMap.Clear();

            // если основное устройство
            if (main)
            {
                // Fresh containers are created on each call, so the fields point at exactly the
                // tables this read will fill.
                mainTable = new TableParams__ver1();
                listDataMap.Add(mainTable);

                ugTable = new TableUserGroup_ver1();
                listDataMap.Add(ugTable);

                uTable = new TableUser_ver1();
                listDataMap.Add(uTable);

                BaseConfiguration manager = Configuration.Instance;
                // The "ReadWriteDescriptions" setting defaults to true. When it is off, the
                // description tables are not requested and their fields keep whatever values they
                // had before.
                bool enableDescriptionRW = manager.GetBoolParameter("ReadWriteDescriptions", true);
                if (enableDescriptionRW)
                {
                    partitionDescriptionTable = new TablePartitionDescription_ver1();
                    userDescriptionTable = new TableUserDescription_ver1();
                    listDataMap.Add(partitionDescriptionTable);
                    listDataMap.Add(userDescriptionTable);
                }

                // The main device returns five tables (three without descriptions); a secondary
                // device gets only the user group and user tables, and mainTable is left
                // unchanged.
                return listDataMap;
            }
            // если второстепенное
            ugTable = new TableUserGroup_ver1();
            listDataMap.Add(ugTable);

            uTable = new TableUser_ver1();
            listDataMap.Add(uTable);
            return listDataMap;
        }

        public override List<DataMap> GetDataMaps()
        {
            // Builds the tables for a write from the node recorded by GetReadDataMaps or Programm;
            // without a node the list is empty.
            List<DataMap> res = new List<DataMap>();

            if (node == null)
            {
                return res;
            }

            // ObjToMap must run before the description tables are added, because it is what
            // rebuilds partitionDescriptionTable and userDescriptionTable from the current tree.
            res.Add(ObjToMap(node.GetDeviceInfo()));

            BaseConfiguration manager = Configuration.Instance;
            // Reads the same setting as GetReadDataMaps, so descriptions are written only when
            // they are also read.
            bool enableDescriptionRW = manager.GetBoolParameter("ReadWriteDescriptions", true);
            if (enableDescriptionRW)
            {
                res.Add(partitionDescriptionTable);
                res.Add(userDescriptionTable);
            }

            return res;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Запись
        /// </summary>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        public override bool Programm(DeviceTreeNode currentNode)
        {
            // Validates the node and records node and info; it writes no data itself, since the
            // tables come from GetDataMaps.
            if (currentNode == null)
            {
                return false;
            }

            if (currentNode.Info is Info == false)
            {
                return false;
            }

            node = currentNode;
            info = (currentNode.Info as Info);

            // A write is reported possible only when the device sits directly under a
            // SegmentTreeNode.
            var ownerNode = (node.Parent as SegmentTreeNode);
            if (ownerNode == null)
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Упаковка объекта
        /// </summary>
        /// <param name="ci">Объект</param>
        /// <returns></returns>
        public override DataMap ObjToMap(DeviceCustomInfo ci)
        {
            var info = ci as Info;
            // mainTable is replaced before any check, so even an unusable argument yields an empty
            // new table that is also left in the field.
            mainTable = new TableParams__ver1();
            if (info == null)
            {
                return mainTable;
            }

            var ownNode = info.Owner;
            if (ownNode == null)
            {
                return mainTable;
            }

            // Bit i is set when partition i+1 is used by a trail or by a lamp/sound relay. Unused
            // partitions are dropped further down, so they take no part in the masks built later.
            byte flaglocalPartition = 0;

            var partitions = new Dictionary<int, global::GarmeNex.Partition.Info>();
            var trails = new Dictionary<int, global::GarmeNex.Trail.Info>();
            var relays = new Dictionary<int, global::GarmeNex.Relays.Info>();
            var users = new Dictionary<int, global::GarmeNex.HWUsers.User.Info>();
            var ugs = new Dictionary<int, global::GarmeNex.HWUsers.UserGroup.Info>();

            // Dictionary.Add throws on a duplicate key, so two children with the same Number and
            // the same kind stop the packing with an exception.
            foreach (CustomTreeNode obj in ownNode.Nodes)
            {
                if (obj.Info is CustomPartition)
                {
                    partitions.Add(obj.Info.Number, obj.Info as global::GarmeNex.Partition.Info);
                }
                else if (obj.Info is global::GarmeNex.Trail.Info)
                {
                    trails.Add(obj.Info.Number, obj.Info as global::GarmeNex.Trail.Info);
                    // In C# subtraction binds tighter than the shift, so this is 1 <<
                    // (LocalPartition - 1); a trail in partition 3 sets bit 2 (value 4).
                    flaglocalPartition |= (byte)(1 << (trails[obj.Info.Number].LocalPartition) - 1);
                }
                else if (obj.Info is global::GarmeNex.Relays.Info)
                {
                    relays.Add(obj.Info.Number, obj.Info as global::GarmeNex.Relays.Info);

                    // A relay marks its partition as used only when it drives a lamp/sound; other
                    // relays leave the mask alone.
                    if ((obj.Info as global::GarmeNex.Relays.Info).LocalLmpSnd == true)
                    {
                        flaglocalPartition |= (byte)(1 << (relays[obj.Info.Number].LocalPartition) - 1);
                    }
                }
            }

            // разделы, не привязанные ни к шлейфу, ни к реле, не записываются
            for (var i = 0; i < 8; i++)
            {
                if ((flaglocalPartition & (byte)(1 << i)) == 0)
                {
                    partitions.Remove(i + 1);
                }
            }

            // User groups are taken from the segment, not from the device; users are the direct
            // children of those groups, so a user number repeated in two groups makes Add throw.
            var ownSeg = ownNode.Segment;
            foreach (CustomTreeNode childUGnode in ownSeg.Nodes)
            {
                if (childUGnode.Info is global::GarmeNex.HWUsers.UserGroup.Info)
                {
                    ugs.Add(childUGnode.Info.Number, childUGnode.Info as global::GarmeNex.HWUsers.UserGroup.Info);
                    foreach (CustomTreeNode childUser in childUGnode.Nodes)
                    {
                        if (childUser.Info is global::GarmeNex.HWUsers.User.Info)
                        {
                            users.Add(childUser.Info.Number, childUser.Info as global::GarmeNex.HWUsers.User.Info);
                        }
                    }
                }
            }

            mainTable.ControlFreq = info.ControlFreq;
            mainTable.AllowGuardWithFaults = info.AllowGuardWithFaults;
            mainTable.EnableMshsIndication = info.EnableMshsIndication;

            // локальный
            if (info.LocalPartition != 0)
            {
                // The tree keeps the local partition 1-based with 0 meaning none; the table keeps
                // it 0-based, so partition 3 is written as 2. "None" is written as 7 with the flag
                // cleared.
                mainTable.LocalPartition = (byte)(info.LocalPartition - 1);
                mainTable.IsSetLocalPatrition = true;
            }
            else
            {
                mainTable.LocalPartition = 7;
                mainTable.IsSetLocalPatrition = false;
            }

            // ид отображения
            mainTable.SetIndicationModeTM(info.IndicationModeTM1);

            // цикл обработки ВЫХОДОВ (РЕЛЕ)
            foreach (var relay in relays)
            {
                // Relay table IDs start after an offset of 131, so relay 1 gets ID 132; MapToObj
                // assigns the same IDs.
                relay.Value.TableID = relay.Key + 131;

                // Relays share the trail-indexed partition and address arrays at index Key+3, so
                // relay 1 uses slot 4. MapToObj reads the relay's partition back from the same
                // slot.
                mainTable.SetLmpSnd(relay.Key, relay.Value.LocalLmpSnd);

                mainTable.SetTrailPartition(relay.Key + 3, 0);

                // для лампы/звука
                if (relay.Value.LocalLmpSnd == true)
                {
                    // A lamp/sound relay stores its partition 0-based; every other relay gets 15,
                    // which marks the slot as not bound to a partition.
                    var prt = (byte)(relay.Value.LocalPartition - 1);
                    mainTable.SetTrailPartition(relay.Key + 3, prt);
                }
                else // для всех остальных
                {
                    mainTable.SetTrailPartition(relay.Key + 3, 15);
                }

                mainTable.SetTrailAddress(relay.Key + 3, relay.Value.TableID);

                mainTable.SetRelayLocalType(relay.Key, relay.Value.LocalRelayType);
                byte allowp = 0;
                byte denyp = 0;
                // Allow and deny masks are built only for relay types whose enum value is below
                // rowDisrepairRestart_12; all others get 0 for both. Partitions are resolved from
                // stored Guids through the data controller, and only partitions left after the
                // unused ones were removed contribute a bit.
                if (relay.Value.LocalRelayType < (byte)RelayTypes.Relay_rowDisrepairRestart_12)
                {
                    foreach (var allowpart in relay.Value.AllowPartitions)
                    {
                        var ap = dc.GetNode(this, allowpart.Guid) as LocalPartitionTreeNode;

                        if (ap != null && ap.Info != null)
                        {
                            var index = ap.Info.Number;
                            if (partitions.ContainsKey(index))
                                allowp |= DataMap.mask1[index - 1];
                        }
                    }

                    foreach (var denypart in relay.Value.DenyPartitions)
                    {
                        var ap = dc.GetNode(this, denypart.Guid) as LocalPartitionTreeNode;

                        if (ap != null && ap.Info != null)
                        {
                            var index = ap.Info.Number;
                            if (partitions.ContainsKey(index))
                                denyp |= DataMap.mask1[index - 1];
                        }
                    }
                }
                mainTable.SetAllowPartitions(relay.Key, allowp);
                mainTable.SetDenyPartitions(relay.Key, denyp);

                // Writes normal/active modes and, for some types, the delay and limit durations,
                // according to the relay type.
                SetRelayMode(relay.Key, relay.Value);

                // Relay groups are 1-based in the tree and 0-based in the table.
                mainTable.SetRelayGroup(relay.Key, (byte)(relay.Value.LocalRelayGroup - 1));
                
                // Event filter per relay: siren gets bits 1, 4 and 16 (21 in total), TI gets all
                // five low bits (31), and OT and ORS build the value from their flags. For
                // example, an OT relay with fire and technological alarms gives 4 | 16 = 20. Other
                // types get 0.
                byte filter = 0;
                switch (relay.Value.LocalRelayType)
                {
                    case (byte)RelayTypes.Relay_Sirena_1:
                        filter |= 1; // 'Взятие/снятие'
                        filter |= 4; // 'Тревога'
                        filter |= 16; // 'Неисправность'
                        break;
                    case (byte)RelayTypes.Relay_TI_5:
                        filter |= 31;
                        break;
                    case (byte)RelayTypes.Relay_OT_7:
                        if (relay.Value.LocalGuardAndPanicAlarm)
                        {
                            filter |= 1;
                        }
                        if (relay.Value.LocalCompulsionAlarm)
                        {
                            filter |= 2;
                        }
                        if (relay.Value.LocalFireAlarm)
                        {
                            filter |= 4;
                        }
                        if (relay.Value.LocalFireAtentionAlarm)
                        {
                            filter |= 8;
                        }
                        if (relay.Value.LocalTechnologicalAlarm)
                        {
                            filter |= 16;
                        }
                        break;
                    case (byte)RelayTypes.Relay_ORS_8:
                        if (relay.Value.LocalDisrepairDisrepairs)
                        {
                            filter |= 1;
                        }
                        if (relay.Value.LocalBreakingDisrepairs)
                        {
                            filter |= 2;
                        }
                        if (relay.Value.LocalRoundDisrepairs)
                        {
                            filter |= 4;
                        }
                        break;
                    default:
                        break;
                }

                mainTable.SetRelayFilter(relay.Key, filter);
            }

            // цикл обработки РАЗДЕЛОВ
            var partitionsTable = new TablePartitions_ver1();
            var prog = new global::GarmeNex.Partition.Prog_ver1();
            foreach (var part in partitions)
            {
                int num = part.Key - 1;
                mainTable.SetPartitionLinc(num, num);

                var map = prog.ObjToMap(partitionsTable, part.Value);
                mainTable.SetPartitionParams(num, map.Data);
            }

            // цикл обработки ТШС
            foreach (var trail in trails)
            {
                // Trail table IDs use an offset of 127, so trail 1 gets ID 128. The ID and owner
                // node are handed to the segment's SetGuidFromID, as MapToObj does on read.
                trail.Value.TableID = trail.Key + 127;

                var segmentNode = trail.Value.Owner.Segment as SegmentTreeNode;
                if (segmentNode != null)
                {
                    segmentNode.SetGuidFromID(trail.Value.TableID, trail.Value.Owner);
                }

                int num = trail.Key - 1;
                var prt = (byte)(trail.Value.LocalPartition - 1);

                // Entry-door data is written only for type 0 and auto-reset only for type 2;
                // MapToObj reads them back under the same two types.
                switch (trail.Value.TrailType)
                {
                    case 0:
                        mainTable.SetTrailInputDoor(num, trail.Value.InputDoor);
                        break;
                    case 2:
                        mainTable.SetTrailAutoReset(num, trail.Value.StateRequest);
                        break;
                }

                // Type 15 writes partition 15, which MapToObj decodes as an unused trail; type 9
                // writes 0 because it carries its partitions in the state mask instead.
                if (trail.Value.TrailType == 15)
                {
                    mainTable.SetTrailPartition(num, 15);
                }
                else if (trail.Value.TrailType == 9)
                {
                    mainTable.SetTrailPartition(num, 0);
                }
                else
                {
                    mainTable.SetTrailPartition(num, prt);
                }

                byte type;
                // Maps the tree trail type to the device code: 0→0, 1→1, 2→4, 3→5, 4→6, 5→8, 6→7,
                // 9→9, 10→10, and 7, 8 and anything else to 15. MapToObj inverts this, so types 7
                // and 8 come back as 15 after a read.
                switch (trail.Value.TrailType)
                {
                    case 0:
                        type = 0x00;
                        break;
                    case 1:
                        type = 0x01;
                        break;
                    case 2:
                        type = 0x04;
                        break;
                    case 3:
                        type = 0x05;
                        break;
                    case 4:
                        type = 0x06;
                        mainTable.SetTrailControlMode(num, trail.Value.ControlMode);
                        break;
                    case 5:
                        type = 0x08;
                        mainTable.SetTrailControlMode(num, trail.Value.ControlMode);
                        break;
                    case 6:
                        type = 0x07;
                        break;
                    case 7:
                        type = 15;
                        break;
                    case 8:
                        type = 15;
                        break;
                    case 9:
                        type = 0x09;
                        // For type 9, the first state byte is a partition bitmask built from every
                        // resolved node's Number (Number 2 sets bit 1), and the second is the
                        // action; the remaining three bytes stay zero.
                        byte partitionMask = 0;
                        foreach (var allowPart in trail.Value.AllowPartitions)
                        {
                            var pNode = dc.GetNode(this, allowPart.Guid);
                            if (pNode != null)
                                partitionMask |= (byte)(1 << pNode.Info.Number - 1);
                        }
                        byte[] trailState = new byte[5];
                        trailState[0] = partitionMask;
                        trailState[1] = trail.Value.Action;
                        mainTable.SetTrailState(num, trailState);
                        break;
                    case 10:
                        type = 0x0a;
                        break;
                    default:
                        type = 15;
                        break;
                }

                mainTable.SetTrailType(num, type);
                mainTable.SetTrailAddress(num, trail.Value.TableID);
            }

            // фильтр событий
            if (info.EnableFilter)
            {
                // The list holds twelve entries in a fixed order, and the last one is always
                // false; MapToObj reads back the first eleven by position. When filtering is off,
                // the new table's own filter is left as it is.
                mainTable.EventFilter = new List<bool>
                {
                    info.FilterGuardUnguard,
                    info.FilterSbros,
                    info.FilterAlarm,
                    info.FilterGuardDelay,
                    info.FilterFireAlarm,
                    info.FilterTechnofaults,
                    info.FilterMalfunction,
                    info.FilterProgramming,
                    info.FilterSwitchOn,
                    info.FilterOutputActive,
                    info.FilterHacks,
                    false
                };

                // Partition mask for the event filter; only partitions that are still in the
                // dictionary contribute, with partition n giving bit n-1.
                byte flags = 0;
                foreach (var allowPart in info.AllowPartitions)
                {
                    var pNode = dc.GetNode(this, allowPart.Guid) as LocalPartitionTreeNode;
                    if (pNode != null && pNode.Info != null)
                    {
                        int indexPartition = pNode.Info.Number;
                        if (partitions.ContainsKey(indexPartition))
                        {
                            flags |= (byte)(1 << indexPartition - 1);
                        }
                    }
                }
                mainTable.EventFilterByPartition = flags;
            }

            mainTable.IsSetLincCard1 = false;
            // Access1 is a relay number, and the dictionary indexer throws when no relay has that
            // number. The link is written 0-based, and only when that relay is of type
            // rowDisrepairRestart_12.
            if (info.Access1 > 0)
            {
                var linkedRelay = relays[info.Access1];
                if (linkedRelay.LocalRelayType == (byte)RelayTypes.Relay_rowDisrepairRestart_12)
                {
                    mainTable.LincCardAndRelay1 = (byte)(info.Access1 - 1);
                    mainTable.IsSetLincCard1 = true;
                }
            }

            mainTable.RedMode1 = info.IndicationModeRED1;

            // Indication mask for AllowPartitions1, built like the event-filter mask; unresolvable
            // entries are skipped.
            byte flag = 0;
            foreach (var indicationPart in info.AllowPartitions1)
            {
                var indicationNode = dc.GetNode(this, indicationPart.Guid);
                if (indicationNode == null || indicationNode.Info == null)
                {
                    continue;
                }
                int indexPartition = indicationNode.Info.Number;
                if (partitions.ContainsKey(indexPartition))
                {
                    flag |= (byte)(1 << indexPartition - 1);
                }
            }
            mainTable.SetIndication(flag);

            // цикл обработки групп пользователей
            var ugTables = new TableUserGroup_ver1();
            var ugProg = new global::GarmeNex.HWUsers.UserGroup.Prog_ver1();
            foreach (var ug in ugs)
            {
                // The partition dictionary is passed so that group rows refer only to partitions
                // that are being written; group rows are placed at Number-1.
                var map = ugProg.ObjToMap(ugTables, ug.Value, partitions);
                if (map != null)
                {
                    ugTables.SetRow(ug.Value.Number - 1, map as DataMapRow);
                }
            }
            mainTable.UserGroups = ugTables.GetMap();

            // цикл обработки пользователей
            var uTables = new TableUser_ver1();
            var uProg = new global::GarmeNex.HWUsers.User.Prog_ver1();
            foreach (var user in users)
            {
                var map = uProg.ObjToMap(uTables, user.Value);
                if (map != null)
                {
                    // User rows are indexed by Number itself, without the -1 used for groups;
                    // GetUsers and the user descriptions use the same convention.
                    uTables.SetRow(user.Value.Number, map as DataMapRow);
                }
            }
            mainTable.Users = uTables.GetMap();

            // описания
            partitionDescriptionTable = new TablePartitionDescription_ver1();
            userDescriptionTable = new TableUserDescription_ver1();
            foreach (var part in partitions)
            {
                var row = partitionDescriptionTable.CreateRow() as RowDescription_ver1;
                if (row != null)
                {
                    row.SetDescription(part.Value.Name);
                    partitionDescriptionTable.SetRow(part.Value.Number - 1, row);
                }
            }
            foreach (var user in users)
            {
                var row = userDescriptionTable.CreateRow() as RowDescription_ver1;
                if (row != null)
                {
                    row.SetDescription(user.Value.Name);
                    userDescriptionTable.SetRow(user.Value.Number, row);
                }
            }

            return mainTable;
        }

        /// <summary>
        /// Распаковка объекта
        /// </summary>
        /// <param name="ci">Объект</param>
        /// <param name="map">Упакованный объект</param>
        public override void MapToObj(BaseCustomInfo ci, DataMap map)
        {
            // The holder from ConfigModeSingle is kept for the whole unpacking and disposed when
            // the block ends, even on an early return.
            using (ConfigModeSingle.GetHolder())
            {
                var info = ci as Info;
                var ownNode = ci.Owner;

                // Needs this device's Info with an owner node; otherwise the table is ignored.
                if ((info == null) || (ownNode == null))
                {
                    return;
                }

                // Collects children as in ObjToMap, but keeps all partitions and skips users,
                // since every masked bit below is checked against this dictionary anyway.
                var partitions = new Dictionary<int, global::GarmeNex.Partition.Info>();
                var trails = new Dictionary<int, global::GarmeNex.Trail.Info>();
                var relays = new Dictionary<int, global::GarmeNex.Relays.Info>();

                foreach (CustomTreeNode obj in ownNode.Nodes)
                {
                    if (obj.Info is CustomPartition)
                    {
                        partitions.Add(obj.Info.Number, obj.Info as global::GarmeNex.Partition.Info);
                    }
                    else if (obj.Info is global::GarmeNex.Trail.Info)
                    {
                        trails.Add(obj.Info.Number, obj.Info as global::GarmeNex.Trail.Info);
                    
                    }
                    else if (obj.Info is global::GarmeNex.Relays.Info)
                    {
                        relays.Add(obj.Info.Number, obj.Info as global::GarmeNex.Relays.Info);
                    }
                }

                // описания
                if (map is TablePartitionDescription_ver1)
                {
                    foreach (RowDescription_ver1 row in partitionDescriptionTable)
                    {
                        if (partitions.ContainsKey(row.Index + 1))
                        {
                            partitions[row.Index + 1].Name = row.Description;
                        }
                    }
                    return;
                }
                if (map is TableUserDescription_ver1)
                {
                    foreach (RowDescription_ver1 row in userDescriptionTable)
                    {
                        if (dc.GetUserById(row.Index) == null)
                        {
                            continue;
                        }
                        dc.GetUserById(row.Index).Info.Name = row.Description;
                    }
                    return;
                }

                // Any other table type is ignored; from here on the read main table replaces the
                // mainTable field.
                if (map is TableParams__ver1 == false)
                {
                    return;
                }

                mainTable = map as TableParams__ver1;
                info.ControlFreq = mainTable.ControlFreq;
                info.AllowGuardWithFaults = mainTable.AllowGuardWithFaults;
                info.EnableMshsIndication = mainTable.EnableMshsIndication;

                info.IndicationModeTM1 = mainTable.GetIndicationModeTM();


                // Reset to 0 (none) and set 1-based only when the flag is on; a stored value of 2
                // gives partition 3.
                info.LocalPartitionFoProgram = 0; 
                if (mainTable.IsSetLocalPatrition)
                {
                    info.LocalPartitionFoProgram = mainTable.LocalPartition + 1;
                }
                // цикл обработки ВЫХОДОВ (РЕЛЕ)
                foreach (var relay in relays)
                {
                    relay.Value.TableID = relay.Key + 131;

                    relay.Value.LocalRelayType = mainTable.GetRelayLocalType(relay.Key);
                    byte allowp = mainTable.GetAllowPartitions(relay.Key);
                    byte denyp = mainTable.GetDenyPartitions(relay.Key);

                    // Decodes the allow mask: a set bit i refers to partition i+1 and is added by
                    // its tree node's Guid, provided that partition exists under the device.
                    for (var i = 0; i < 8; i++)
                    {
                        if ((allowp & DataMap.mask1[i]) > 0)
                        {
                            int indexPartition = i + 1;
                            if (partitions.ContainsKey(indexPartition))
                            {
                                var obj = (partitions[indexPartition].Owner as LocalPartitionTreeNode);
                                if (obj != null) relay.Value.AllowPartitions.Add(new IndicatedItem((obj).Guid));
                            }
                        }
                    }
                    for (var i = 0; i < 8; i++)
                    {
                        if ((denyp & DataMap.mask1[i]) > 0)
                        {
                            int indexPartition = i + 1;
                            if (partitions.ContainsKey(indexPartition))
                            {
                                var obj = (partitions[indexPartition].Owner as LocalPartitionTreeNode);
                                if (obj != null) relay.Value.DenyPartitions.Add(new IndicatedItem((obj).Guid));
                            }
                        }
                    }

                    relay.Value.LocalLmpSnd = mainTable.GetLmpSnd(relay.Key);

                    // The partition is read back from the shared slot Key+3 only for lamp/sound
                    // relays, matching how ObjToMap wrote it; the value is turned from 0-based to
                    // 1-based.
                    if (relay.Value.LocalLmpSnd)
                    {
                        relay.Value.LocalPartition = mainTable.GetTrailPartition(relay.Key + 3) + 1;
                    }

                    relay.Value.LocalActiveMode = mainTable.GetRelayActiveMode(relay.Key);
                    relay.Value.LocalDelayDuration = mainTable.GetRelayDelayDuration(relay.Key);
                    relay.Value.LocalNormalMode = mainTable.GetRelayNormalMode(relay.Key);
                    relay.Value.LocalLimitDuration = mainTable.GetRelayLimitDuration(relay.Key);

                    // Only OT and ORS relays decode their filter bits, using the bit values from
                    // ObjToMap; bits that are clear do not reset flags already set.
                    byte filter = mainTable.GetRelayFilter(relay.Key);

                    switch (relay.Value.LocalRelayType)
                    {
                        case (byte)RelayTypes.Relay_OT_7:
                            if ((filter & 1) > 0)
                            {
                                relay.Value.LocalGuardAndPanicAlarm = true;
                            }
                            if ((filter & 2) > 0)
                            {
                                relay.Value.LocalCompulsionAlarm = true;
                            }
                            if ((filter & 4) > 0)
                            {
                                relay.Value.LocalFireAlarm = true;
                            }
                            if ((filter & 8) > 0)
                            {
                                relay.Value.LocalFireAtentionAlarm = true;
                            }
                            if ((filter & 16) > 0)
                            {
                                relay.Value.LocalTechnologicalAlarm = true;
                            }
                            break;
                        case (byte)RelayTypes.Relay_ORS_8:
                            if ((filter & 1) > 0)
                            {
                                relay.Value.LocalDisrepairDisrepairs = true;
                            }
                            if ((filter & 2) > 0)
                            {
                                relay.Value.LocalBreakingDisrepairs = true;
                            }
                            if ((filter & 4) > 0)
                            {
                                relay.Value.LocalRoundDisrepairs = true;
                            }
                            break;
                    }

                    relay.Value.TableID = relay.Key + 131;
                    if (relay.Value.Owner != null)
                    {
                        // The owner node is marked as programmed once its relay is unpacked;
                        // partitions and trails below do the same.
                        relay.Value.Owner.Programmed();
                    }
                    
                }

                // цикл обработки РАЗДЕЛОВ
                foreach (var part in partitions)
                {
                    var num = part.Key - 1;
                    part.Value.LonPartition = -1;

                    // Byte 0 holds OffDelay in the low nibble and OnDelay in the high nibble; byte
                    // 1 holds AutoReset and AutoOn in the same way, and bit 0x40 of byte 2 is
                    // AutomaticCheck. For example, 0x35 gives OffDelay 5 and OnDelay 3.
                    byte[] param = mainTable.GetPartitionParams(num);

                    part.Value.OffDelay = (byte)(param[0] & (15));
                    part.Value.OnDelay = (byte)(param[0] >> (4));

                    part.Value.AutoReset = (byte)(param[1] & (15));
                    part.Value.AutoOn = (byte)(param[1] >> (4));

                    part.Value.AutomaticCheck = false;
                    if ((param[2] & 0x40) > 0)
                    {
                        part.Value.AutomaticCheck = true;
                    }
                    if (part.Value.Owner != null)
                    {
                        part.Value.Owner.Programmed();
                    }
                }

                // цикл обработки ТШС
                foreach (var trail in trails)
                {
                    // 0x7f is the same 127 offset as in ObjToMap, so IDs and segment registrations
                    // match on both paths.
                    trail.Value.TableID = trail.Key + 0x7f;

                    var num = trail.Key - 1;
                    var segmentNode = trail.Value.Owner.Segment as SegmentTreeNode;
                    if (segmentNode != null)
                    {
                        segmentNode.SetGuidFromID(trail.Value.TableID, trail.Value.Owner);
                    }
                    trail.Value.LocalPartition = mainTable.GetTrailPartition(num);
                    // Partition 15 means an unused trail: its type becomes 15 and its partition 0.
                    // Otherwise the partition is made 1-based and the device type code is mapped
                    // back to the tree type.
                    if (trail.Value.LocalPartition == 15)
                    {
                        trail.Value.TrailType = 15;
                        trail.Value.LocalPartition = 0;
                    }
                    else
                    {
                        ++trail.Value.LocalPartition;

                        byte type = mainTable.GetTrailType(num);
                        switch (type)
                        {
                            case 0x00: trail.Value.TrailType = 0;
                                break;
                            case 0x01:
                                trail.Value.TrailType = 1;
                                break;
                            case 0x04:
                                trail.Value.TrailType = 2;
                                break;
                            case 0x05:
                                trail.Value.TrailType = 3;
                                break;
                            case 0x06:
                                trail.Value.TrailType = 4;
                                trail.Value.ControlMode = mainTable.GetTrailControlMode(num);
                                break;
                            case 0x07:
                                trail.Value.TrailType = 6;
                                break;
                            case 0x08:
                                trail.Value.TrailType = 5;
                                trail.Value.ControlMode = mainTable.GetTrailControlMode(num);
                                break;
                            case 0x09:
                                trail.Value.TrailType = 9;
                                // For type 9, the partition bits of state byte 0 are turned into
                                // Guids of existing partitions, and byte 1 is the action.
                                byte[] trailState = mainTable.GetTrailState(num);
                                byte partitionMask = trailState[0];
                                for (int i2 = 0; i2 < 8; i2++)
                                {
                                    if ((partitionMask & (1 << i2)) > 0 && partitions.ContainsKey(i2 + 1))
                                    {
                                        trail.Value.AllowPartitions.Add(new IndicatedItem(partitions[i2 + 1].Owner.Guid));
                                    }
                                }
                                trail.Value.Action = trailState[1];

                                break;
                            case 0x0a:
                                trail.Value.TrailType = 10;
                                break;
                            default:
                                trail.Value.TrailType = 15;
                                break;
                        }
                    }
                    switch (trail.Value.TrailType)
                    {
                        case 0:
                            trail.Value.InputDoor = mainTable.GetTrailInputDoor(num);
                            break;
                        case 2:
                            trail.Value.StateRequest = mainTable.GetTrailAutoReset(num);
                            break;
                    }
                    if (trail.Value.Owner != null)
                    {
                        trail.Value.Owner.Programmed();
                    }
                }

                // цикл обработки групп пользователей
                var ugProg = new global::GarmeNex.HWUsers.UserGroup.Prog_ver1();

                // These lookups use the node stored by GetReadDataMaps and are keyed by Number;
                // ToDictionary throws if two nodes of a kind share a Number.
                var pairingPartitions = node.Nodes.OfType<Bshes8PartitionTreeNode>()
                    .ToDictionary(partition => partition.Info.Number, partition => partition as CustomTreeNode);

                var pairingOutput = node.Nodes.OfType<RelayOutputNode>()
                    .ToDictionary(relay => relay.Info.Number, relay => relay as CustomTreeNode);

                var userGroups = node.ParentNode.Nodes.OfType<Bshes8HWUserGroupTreeNode>()
                    .ToDictionary(group => group.Info.Number, group => group);

                foreach (RowUserGroup_ver1 ug in ugTable)
                {
                    if (ug != null)
                    {
                        // A row whose bytes are all zero counts as empty and is skipped; row i
                        // belongs to group Number i+1, and rows without a matching tree group are
                        // skipped.
                        if (ug.GetMap().Aggregate(true, (current, elem) => (current && elem == 0)) == false)
                        // если запись не нулевая
                        {
                            if (!userGroups.ContainsKey(ug.Index + 1))
                                continue;
                            
                            var userGroup = userGroups[ug.Index + 1];

                            ugProg.MapToObj(ug, userGroup, pairingPartitions, pairingOutput);
                            if (userGroup != null)
                            {
                                userGroup.Programmed();
                            }
                        }
                    }
                }
                // Marks as programmed every user node yielded by the inspector whose password has
                // at least one non-zero byte.
                var inspector = new TreeInspector(node.ParentNode);
                while (inspector.GetNext())
                {
                    var user = inspector.Current as Bshes8HWUserTreeNode;
                    if (user != null)
                    {
                        if (user.UserInfo.Password != null && user.UserInfo.Password.Aggregate(false, (current, elem) => (current || elem != 0)))
                        {
                            user.Programmed();
                        }
                    }
                }
                
                // Чтение фильтра событий
                var eventFilter = new bool[mainTable.EventFilter.Count];
                mainTable.EventFilter.CopyTo(eventFilter, 0);

                info.FilterGuardUnguard = eventFilter[0];
                info.FilterSbros = eventFilter[1];
                info.FilterAlarm = eventFilter[2];
                info.FilterGuardDelay = eventFilter[3];
                info.FilterFireAlarm = eventFilter[4];
                info.FilterTechnofaults = eventFilter[5];
                info.FilterMalfunction = eventFilter[6];
                info.FilterProgramming = eventFilter[7];
                info.FilterSwitchOn = eventFilter[8];
                info.FilterOutputActive = eventFilter[9];
                info.FilterHacks = eventFilter[10];

                // Чтение битовой маски разделов
                byte flags = mainTable.EventFilterByPartition;
                // Partition n is bit n-1; since i stays below 8, i % 8 equals i.
                for (var i = 0; i < 8; i++)
                {
                    if ((flags & DataMap.mask1[i % 8]) > 0)
                    {
                        int indexPartition = i + 1;
                        if (partitions.ContainsKey(indexPartition))
                        {
                            info.AllowPartitions.Add(new IndicatedItem(partitions[indexPartition].OwnerGUID));
                        }
                    }
                }

                info.IndicationModeRED1 = mainTable.RedMode1;

                // Access1 is restored 1-based only when the link flag is set; otherwise it keeps
                // its current value.
                if (mainTable.IsSetLincCard1)
                {
                    info.Access1 = (byte)(mainTable.LincCardAndRelay1 + 1);
                }

                // Indication partitions are decoded from plain bit shifts; bit 0 refers to
                // partition 1.
                byte flag = mainTable.GetIndication();
                for (var i = 0; i < 8; i++)
                {
                    if ((flag & (1 << i)) > 0 && partitions.ContainsKey(i + 1))
                        info.AllowPartitions1.Add(new IndicatedItem(partitions[i + 1].Owner.Guid));
                }
            }
        }
        
        /// <summary>
        /// Запись сброса
        /// </summary>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        public override bool Clear(DeviceTreeNode currentNode)
        {
            // Prepares a reset write: the shared list gets a fresh main table plus new TableIDS
            // and TableDevices containers, which GetClearDataMaps then returns.
            if (currentNode.Info is Info == false)
            {
                return false;
            }
            listDataMap.Clear();
            mainTable = new TableParams__ver1();
            listDataMap.Add(mainTable);
            listDataMap.Add(new TableIDS());
            listDataMap.Add(new TableDevices());

            return true;
        }

        /// <summary>
        /// Вернуть контейнеры данных для записи
        /// </summary>
        /// <returns></returns>
        public override List<DataMap> GetClearDataMaps()
        {
            // Returns the same shared list that Clear or GetReadDataMaps last filled, so it is
            // meaningful only after one of them.
            return listDataMap;
        }

        /// <summary>
        /// Распаковка объекта (создание из свойств объекта дерева)
        /// </summary>
        /// <param name="segmentGuid">GUID объекта дерева</param>
        /// <param name="partitions">Разделы объекта дерева</param>
        /// <param name="partitionGroups">Группы разделов объекта дерева</param>
        /// <returns></returns>
        public override List<BaseCustomInfo> GetDevices(Guid segmentGuid, Dictionary<int, CustomTreeNode> partitions,
                                                        Dictionary<int, CustomTreeNode> partitionGroups)
        {
            var res = new List<BaseCustomInfo>();

            // Asks the factory for the main device info by type and subtype and numbers it 1 with
            // TableID 1; if the factory returns null, the list holds a null entry.
            var mainDevice = DevFactory.Instance.GetCustomInfoByTypeSubType((byte)22, (byte)4) as DeviceCustomInfo;
            if (mainDevice != null)
            {
                mainDevice.Number = 1;
                mainDevice.TableID = mainDevice.Number;
            }
            res.Add(mainDevice);
            
            return res;
        }

        /// <summary>
        /// Распаковка объекта (создание из свойств объекта дерева)
        /// </summary>
        /// <param name="partitions">Разделы объекта дерева</param>
        /// <param name="relayGroups">Группы реле объекта дерева</param>
        /// <returns></returns>
        public override List<BaseCustomInfo> GetUserGroups(Dictionary<int, CustomTreeNode> partitions, Dictionary<int, CustomTreeNode> relayGroups)
        {
            // Adds a user group for each non-empty row of the last-read group table to the base
            // result, using the same all-zero test as MapToObj and numbering the group Index+1.
            var res = base.GetUserGroups(partitions, relayGroups);
            if (ugTable == null)
            {
                return res;
            }
            
            foreach (RowUserGroup_ver1 row in ugTable.Cast<RowUserGroup_ver1>().Where(row => row != null && 
                                                                                        row.GetMap().Aggregate(true, (current, elem) => (current && elem == 0)) == false))
            {
                var ug = DevFactory.Instance.GetCustomInfoByType(typeof(global::GarmeNex.HWUsers.UserGroup.Info)) as global::GarmeNex.HWUsers.UserGroup.Info;
                if (ug != null)
                {
                    ug.Number = row.Index + 1;
                    res.Add(ug);
                }
            }
            
            return res;
        }

        public override List<BaseCustomInfo> GetUsers()
        {
            // Adds a user for each enabled row of the last-read user table; the user's Number is
            // the row index itself, and the user programmer fills the rest from the row.
            var res = base.GetUsers();
            if (uTable == null)
            {
                return res;
            }

            var prog = new global::GarmeNex.HWUsers.User.Prog_ver1();
            foreach (RowUser_ver1 row in uTable)
            {
                if (row.IsEnable)
                {
                    var user = DevFactory.Instance.GetCustomInfoByType(typeof(global::GarmeNex.HWUsers.User.Info)) as global::GarmeNex.HWUsers.User.Info;
                    if (user != null)
                    {
                        user.Number = row.Index;
                        prog.MapToObj(row, user);

                        res.Add(user);
                    }
                }
            }
            return res;
        }

        #endregion

        #region Private fields
        /// <summary>
        /// Taken from the application when the programmer is constructed; it resolves stored Guids
        /// to tree nodes and user ids to user nodes.
        /// </summary>
        private readonly DataController dc = ApplicationManager.Instance.GetDataController();
        #endregion

        #region Private methods
        /// <summary>
        /// Writes the relay's own normal and active modes first; most types then override them with
        /// fixed values, while types 7 to 11 keep them. Delay and limit durations are written only
        /// for siren, malfunction signalling and types 7 to 11.
        /// </summary>
        private void SetRelayMode(int index, global::GarmeNex.Relays.Info relay)
        {
            // Настройка работы реле
            mainTable.SetRelayNormalMode(index, relay.LocalNormalMode);
            mainTable.SetRelayActiveMode(index, relay.LocalActiveMode);

            switch (relay.LocalRelayType)
            {
                // A disabled relay is forced to normal mode 1 and active mode 0, as are the
                // on-alarm, on-fire and TI types.
                case (byte)RelayTypes.Relay_Disable_0:
                    mainTable.SetRelayNormalMode(index, 1);
                    mainTable.SetRelayActiveMode(index, 0);
                    break;
                case (byte)RelayTypes.Relay_Sirena_1:
                    mainTable.SetRelayDelayDuration(index, relay.LocalDelayDuration);
                    mainTable.SetRelayLimitDuration(index, relay.LocalLimitDuration);
                    // A siren is forced to normal mode 0 and active mode 2, after its durations
                    // have been written.
                    mainTable.SetRelayNormalMode(index, 0);
                    mainTable.SetRelayActiveMode(index, 2);
                    break;
                case (byte)RelayTypes.Relay_MalfunctionSignaling_2:
                    mainTable.SetRelayDelayDuration(index, relay.LocalDelayDuration);
                    mainTable.SetRelayLimitDuration(index, relay.LocalLimitDuration);
                    mainTable.SetRelayNormalMode(index, 0);
                    mainTable.SetRelayActiveMode(index, 0);
                    break;
                case (byte)RelayTypes.Relay_OnAlarm_3:
                    mainTable.SetRelayNormalMode(index, 1);
                    mainTable.SetRelayActiveMode(index, 0);
                    break;
                case (byte)RelayTypes.Relay_OnFire_4:
                    mainTable.SetRelayNormalMode(index, 1);
                    mainTable.SetRelayActiveMode(index, 0);
                    break;
                case (byte)RelayTypes.Relay_TI_5:
                    mainTable.SetRelayNormalMode(index, 1);
                    mainTable.SetRelayActiveMode(index, 0);
                    break;
                // Out-of-guard alarm and rowDisrepairRestart_12 both use normal mode 0 and active
                // mode 1.
                case (byte)RelayTypes.Relay_OutOfGuardAlarm_6:
                    mainTable.SetRelayNormalMode(index, 0);
                    mainTable.SetRelayActiveMode(index, 1);
                    break;
                case (byte)RelayTypes.Relay_OT_7:
                case (byte)RelayTypes.Relay_ORS_8:
                case (byte)RelayTypes.Relay_Reset_9:
                case (byte)RelayTypes.Relay_ResetTrafficLight_10:
                case (byte)RelayTypes.Relay_ObNapEkv_11:
                    mainTable.SetRelayDelayDuration(index, relay.LocalDelayDuration);
                    mainTable.SetRelayLimitDuration(index, relay.LocalLimitDuration);
                    break;
                case (byte)RelayTypes.Relay_rowDisrepairRestart_12:
                    mainTable.SetRelayNormalMode(index, 0);
                    mainTable.SetRelayActiveMode(index, 1);
                    break;
                // Any type not listed falls back to mode 0 for both normal and active.
                default:
                    mainTable.SetRelayNormalMode(index, 0);
                    mainTable.SetRelayActiveMode(index, 0);
                    break;
            }
        }
        #endregion
    }
}
