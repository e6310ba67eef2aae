using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.ConfigCreation;
using Core.Programmers;
using Core.tree;
using GarmeNex.TableParams;

namespace GarmeNex.segment
{
    /// <summary>
    /// Программатор сегмента МШС4 (версия 1 программатора прибора): строит дерево сегмента
    /// по прочитанной из прибора конфигурации и готовит описания разделов и пользователей
    /// </summary>
    public class Prog_ver1 : BaseSegmentProg
    {
        public static string Version = "Сегмент_version1";

        /// <summary>
        /// Узел сегмента, с которым работал программатор
        /// </summary>
        private SegmentTreeNode segmentNode;

        public override byte GetVersion()
        {
            return 1;
        }

        /// <summary>
        /// For this version, building and synchronizing the segment are the same operation.
        /// </summary>
        public override bool BuildSegment(DeviceTreeNode node, bool itIsImport)
        {
            return SynchronizeSegment(node, itIsImport);
        }

        /// <summary>
        /// Создать в сегменте группы пользователей и пользователей, которые хранит прибор ksNode
        /// </summary>
        public override bool SynchronizeSegment(DeviceTreeNode ksNode, bool itIsImport)
        {
            if (ksNode == null || ksNode.GetDeviceInfo() == null)
                return false;
            var prog = ksNode.GetDeviceInfo().Programmer as BaseProg;
            // ksNode - прочитанный контроллер в копии сегмента: узлы создаются в сегменте дерева
            segmentNode = dc.GetNode(this, ksNode.ParentGuid) as SegmentTreeNode;
            if (prog == null || segmentNode == null)
                return false;

            // Keys are partition numbers. ToDictionary throws if two partitions share a number.
            var partitions = ksNode.Nodes.OfType<LocalPartitionTreeNode>()
                .ToDictionary(n => n.Info.Number, n => (CustomTreeNode)n);
            // приборы, которых в сегменте нет (МШС4 создается со своими шлейфами, разделами и реле)
            foreach (var device in prog.GetDevices(segmentNode.Guid, partitions, new Dictionary<int, CustomTreeNode>()))
            {
                // A device matches only when both the Info type and the number are the same. Null
                // devices are skipped.
                var found = device == null ? null : segmentNode.Nodes.OfType<DeviceTreeNode>().FirstOrDefault(n => n.Info.GetType() == device.GetType() && n.Info.Number == device.Number);
                if (found != null)
                    Keep(found);
                else if (device != null)
                    dc.AddNode(this, segmentNode.Guid, device.Name, device);
            }
            // As with partitions, a repeated relay number throws.
            var relays = ksNode.Nodes.OfType<RelayOutputNode>()
                .ToDictionary(n => n.Info.Number, n => (CustomTreeNode)n);
            foreach (var group in prog.GetUserGroups(partitions, relays))
            {
                var found = FindGroup(group.Number);
                // An existing group clears NeedToSync only on its own node. Its users are decided
                // one by one in AddUsers.
                if (found == null)
                    dc.AddNode(this, segmentNode.Guid, group.Name, group);
                else
                    found.NeedToSync = false;
            }
            // Users are placed under groups looked up by number, so groups are handled first.
            AddUsers(prog);
            return true;
        }

        /// <summary>
        /// Прибор node прочитан (или не ответил): он остается в сегменте; добавить пользователей, прочитанных из него
        /// </summary>
        public override bool SynchronizeConfig(DeviceTreeNode ksNode, DeviceTreeNode node)
        {
            if (node == null || node.GetDeviceInfo() == null)
                return false;
            // The node is kept before the programmer check, so a device without a BaseProg still
            // stays in the segment.
            Keep(node);
            var prog = node.GetDeviceInfo().Programmer as BaseProg;
            if (prog == null)
                return false;
            // Falls back to the node's own segment when no segment was found earlier.
            if (segmentNode == null)
                segmentNode = node.Segment;
            AddUsers(prog);
            return true;
        }

        /// <summary>
        /// Убрать из таблицы ID сегмента идентификаторы узлов, которых больше нет в дереве
        /// </summary>
        public override void DeleteUnusedIDs()
        {
            if (segmentNode == null)
                return;
            // IDs whose Guid no longer resolves to a node are dropped.
            var alive = segmentNode.GetGuidsFromIDDictionary().Select(g => dc.GetNode(this, g)).Where(n => n != null).ToList();
            // Equal counts mean every stored Guid is still alive, so the table is left as is.
            if (alive.Count == segmentNode.GetCountGuidsInIdTable())
                return;
            // The table is rebuilt from scratch. With 5 stored Guids and 4 alive nodes, it ends up
            // holding those 4.
            segmentNode.ClearIDDictionary();
            foreach (var n in alive)
                segmentNode.SetGuidFromID(n.InfoID, n);
        }

        public override Dictionary<CustomTreeNode, DataMap> GetPartitionsDescriptors(DeviceTreeNode ksNode, DeviceTreeNode currentRrop)
        {
            var table = new TablePartitionDescription_ver1();
            // Partition numbers start at 1 and rows start at 0, so partition 1 goes to row 0.
            return Descriptors(table, (currentRrop ?? ksNode).Nodes.OfType<LocalPartitionTreeNode>(), n => n.Info.Number - 1);
        }

        public override Dictionary<CustomTreeNode, DataMap> GetUsersDescriptors(DeviceTreeNode ksNode, DeviceTreeNode currentRrop)
        {
            var table = new TableUserDescription_ver1();
            var segment = (currentRrop ?? ksNode).Segment;
            // Without a segment, the user table gets no rows.
            var users = segment == null
                ? Enumerable.Empty<HWUserTreeNode>()
                : segment.Nodes.OfType<HWUserGroupTreeNode>().SelectMany(g => g.Nodes.OfType<HWUserTreeNode>());
            // The user number is used directly as the row index.
            return Descriptors(table, users, n => n.Info.Number);
        }

        /// <summary>
        /// Gives each node a new row at its index. Nodes whose index falls outside 0..Rows-1 get no
        /// row.
        /// </summary>
        private static Dictionary<CustomTreeNode, DataMap> Descriptors<T>(DataMapTable table, IEnumerable<T> nodes, Func<T, int> index)
            where T : CustomTreeNode
        {
            var res = new Dictionary<CustomTreeNode, DataMap>();
            foreach (var n in nodes)
            {
                int i = index(n);
                if (i < 0 || i >= table.Rows)
                    continue;
                var row = table.CreateRow();
                table.SetRow(i, row);
                res.Add(n, row);
            }
            return res;
        }

        private CustomTreeNode FindGroup(int number)
        {
            return segmentNode.Nodes.OfType<HWUserGroupTreeNode>().FirstOrDefault(g => g.Info.Number == number);
        }

        /// <summary>
        /// Existing users take their password and password type from the device. New users go under
        /// their group. Users whose group is absent are skipped.
        /// </summary>
        private void AddUsers(BaseProg prog)
        {
            foreach (var user in prog.GetUsers().OfType<HWUser>())
            {
                var group = FindGroup(user.GroupNumber);
                var found = group == null ? null : group.Nodes.OfType<HWUserTreeNode>().FirstOrDefault(u => u.Info.Number == user.Number);
                if (found != null)
                {
                    found.NeedToSync = false;
                    using (ConfigModeSingle.GetHolder())
                    {
                        found.UserInfo.Password = user.Password;
                        found.UserInfo.PasswordType = user.PasswordType;
                    }
                }
                else if (group != null)
                    dc.AddNode(this, group.Guid, user.Name, user);
            }
        }

        /// <summary>
        /// Узел есть в приборе: синхронизация сегмента не удаляет ни его, ни его ветви
        /// </summary>
        private static void Keep(CustomTreeNode node)
        {
            var walk = new TreeInspector(node);
            while (walk.GetNext())
                walk.Current.NeedToSync = false;
        }
    }
}
