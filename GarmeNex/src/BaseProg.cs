using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Programmers;
using Core.tree;
using GarmeNex.TableParams;

namespace GarmeNex
{
    /// <summary>
    /// Общая часть программаторов МШС4: текущий узел, подготовленные контейнеры, упаковка объекта
    /// и то, что прибор знает о своем сегменте (приборы, группы пользователей и пользователи).
    /// Версия прошивки и раскладка таблиц у каждой версии своя, поэтому класс абстрактный:
    /// прибору с незнакомой прошивкой программатор не выдается.
    /// </summary>
    public abstract class BaseProg : BaseProgrammer
    {
        /// <summary>
        /// Узел прибора, с которым работает программатор
        /// </summary>
        protected DeviceTreeNode node;

        protected BaseProg()
        {
            // The list starts empty, so derived programmers can add to it without a null check.
            listDataMap = new List<DataMap>();
        }

        /// <summary>
        /// Упаковка объекта в контейнер
        /// </summary>
        public abstract DataMap ObjToMap(DeviceCustomInfo ci);

        public override bool ReadConfig(DeviceTreeNode currentNode)
        {
            // The node is stored before returning false, because GetDataMapsFor relies on it
            // later.
            node = currentNode;
            // таблицы МШС4 читаются за один проход
            return false;
        }

        public override bool ReadConfig(DeviceTreeNode ksNode, DeviceTreeNode currentNode)
        {
            // ksNode is ignored; only the current node is kept.
            return ReadConfig(currentNode);
        }

        /// <summary>
        /// Прибор хранит типы приборов своего сегмента (таблица приборов); о себе самом отдельно ничего
        /// </summary>
        public override List<DataMap> GetDataMapsFor(DeviceCustomInfo info)
        {
            var res = new List<DataMap>();
            // The result is empty when no node is set, when asked about the device itself, or when
            // there is no parent whose children could be listed.
            if (node == null || info == null || info == node.Info || node.ParentNode == null)
                return res;

            var table = new TableDevices_ver1();
            foreach (var device in node.ParentNode.Nodes.OfType<DeviceTreeNode>().Select(n => n.GetDeviceInfo()))
            {
                // Device numbers are 1-based. Number 1 goes to row 0, and numbers outside
                // 1..table.Rows are skipped rather than overflowing the table.
                if (device == null || device.Number < 1 || device.Number > table.Rows)
                    continue;
                var row = (RowDevice_ver1)table.CreateRow();
                row.Type = device.Type;
                row.SubType = device.SubType;
                // Rows with no matching device are left as the table created them.
                table.SetRow(device.Number - 1, row);
            }
            res.Add(table);
            return res;
        }

        /// <summary>
        /// Приборы сегмента по прочитанной конфигурации
        /// </summary>
        public virtual List<BaseCustomInfo> GetDevices(Guid segmentGuid, Dictionary<int, CustomTreeNode> partitions,
                                                       Dictionary<int, CustomTreeNode> partitionGroups)
        {
            // Defaults return empty lists. Firmware-specific programmers override these.
            return new List<BaseCustomInfo>();
        }

        /// <summary>
        /// Группы пользователей по прочитанной конфигурации
        /// </summary>
        public virtual List<BaseCustomInfo> GetUserGroups(Dictionary<int, CustomTreeNode> partitions, Dictionary<int, CustomTreeNode> relayGroups)
        {
            return new List<BaseCustomInfo>();
        }

        /// <summary>
        /// Пользователи по прочитанной конфигурации
        /// </summary>
        public virtual List<BaseCustomInfo> GetUsers()
        {
            return new List<BaseCustomInfo>();
        }
    }
}
