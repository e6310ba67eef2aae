using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.DeviceTypes;
using Core.tree;
using Core.Common;

namespace Engine.Utils
{
    /// <summary>
    /// Класс для рассчетов при настройке контроллеров
    /// </summary>
    public class DataControllerUtils
    {
        /// <summary>
        /// Количество входов в разделе (включая ВШС)
        /// </summary>
        /// <param name="partitionElems">Список элементов в разделе</param>
        public static int GetInputsCount(ICollection<CustomTreeNode> partitionElems)
        {
            // Only the given elements are checked; their child nodes are not visited. An empty
            // collection gives 0.
            var input = 0;

            foreach (var elem in partitionElems)
            {
                if (elem.Info is IInput)
                {
                    ++input;
                }
            }

            return input;
        }

        /// <summary>
        /// Количество управляющих входов в разделе 
        /// </summary>
        /// <param name="partitionElems">Список элементов в разделе</param>
        public static int GetmanagementCount(ICollection<CustomTreeNode> partitionElems)
        {
            // Counts by the IManagment interface on Info, only among the given elements. An empty
            // collection gives 0.
            var management = 0;

            foreach (var elem in partitionElems)
            {
                if (elem.Info is IManagment)
                {
                    ++management;
                }
            }

            return management;
        }

        /// <summary>
        /// Установить номер раздела лон-контроллера для реле устройства
        /// </summary>
        public static void SetLonPartNumberForRelay(DeviceTreeNode device, int PartNumber)
        {
            int n;

            // The relay count returned in n is not used. Only direct children that are
            // RelayOutputNode get the number; deeper nodes are untouched.
            if (device.GetDeviceInfo().HasOwnRelays(out n))
            {
                // выставляем все относящиеся к устройству реле в нужный лон-раздел
                foreach (CustomTreeNode child in device.Nodes)
                {
                    if (child is RelayOutputNode)
                    {
                        ((RelayOutputNode) child).GetRelayInfo().PartitionNumber = PartNumber;
                    }
                }
            }
        }

        /// <summary>
        /// Установить номера лон-разделов для сенсоров часофонного стрелока.
        /// </summary>
        /// <param name="streletcPartition">Раздел стрелка.</param>
        /// <param name="partitionNumber">Номер раздела лон контроллера.</param>
        public static void SetStrelecSensorsLonPartitionNumber(StreletcPartitionTreeNode streletcPartition, int partitionNumber)
        {
            // Узел-дочернее поле
            CustomTreeNode node;

            // Узел полевого устройства
            var streletcExpander = streletcPartition.Parent as StreletcExpanderTreeNode;

            // Если полевое устройство не нашлось, то уходим
            if (streletcExpander == null)
            {
                return;
            }

            // По всем дочерним полям полевого устройства
            foreach (var sensor in streletcExpander.Nodes.OfType<StreletcSensorTreeNode>())
            {
                node = sensor;

                // Инфо дочернего устройства
                var sensorInfo = node.Info as BaseStreletcInfo;

                // Если инфо не получили, то уходим
                if (sensorInfo == null)
                {
                    return;
                }

                // Нужный локальный раздел
                if (sensorInfo.LocalPartition == streletcPartition.Info.Number)
                {
                    sensor.GetDeviceInfo().PartitionNumber = partitionNumber;
                    SetLonPartNumberForRelay(sensor, partitionNumber);
                }
            }
        }

        /// <summary>
        /// Добавляет элементы стрелков в раздел, если в нем есть Зона оповещения
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="part">редактируемый раздел</param>
        public static void AddStrelecAlertsInAlertZoneIfNeeded(object sender, StreletcPartitionTreeNode part)
        {
            var streletcExpander = part.Parent as StreletcExpanderTreeNode;
            if (streletcExpander == null) return;

            // есть ли Зона оповещения 
            if (streletcExpander.StrelecExpander.AlertZoneNumber <= 0) return;
            var dataController = ApplicationManager.Instance.GetDataController();

            // узел группы вывода который соответствует Зоне оповещения 
            var relayGroup = dataController.GetRelayGroupByNumber(streletcExpander.SegmentGuid,
                streletcExpander.StrelecExpander.AlertZoneNumber);
            if (relayGroup == null) return;

            // берем "АВАР.СРАБ.РЕЛЕ - BRO+n " у которых не задана зона
            var strelecAlert = streletcExpander.Nodes.OfType<StrelecRROPAlertRelay>()
                .Where(b => b.GetRelayInfo().RelayGroup <= 0).Select(b => b as RelayOutputNode).ToList();
            // и добавляем в список для обновления 
            var changedNodes = new List<RelayOutputNode>();
            changedNodes.AddRange(strelecAlert);

            // проинспектируем все вложенные устройства
            var inspector = new TreeInspector(streletcExpander);
            // The inspector walks every node under the expander, not only its direct children.
            while (inspector.GetNext())
            {
                var alert = inspector.Current.Info as IAlert;
                if (alert == null) continue;

                // Every IAlert node found here is assumed to be a RelayOutputNode whose parent's
                // Info is DeviceCustomInfo; otherwise the casts throw InvalidCastException.
                var relay = (RelayOutputNode)inspector.Current;
                // устройство пренадлежит разделу?
                if (((DeviceCustomInfo)relay.ParentNode.Info).LocalPartition != part.Info.Number) continue;

                changedNodes.Add((RelayOutputNode)inspector.Current);

                // Order per relay: switch the alert to group mode, drop its programmed state, then
                // set the group number and add it to the zone.
                alert.SetMode(AlertMode.RelayGroup);
                relay.GetRelayInfo().DropProgrammedForLonDevice(relay);
                relay.GetRelayInfo().RelayGroup = relayGroup.Info.Number;
                ((AlertZoneTreeNode)relayGroup).AddEntity(relay);
            }
            // One notification for all affected relays is sent after the loop. The group found for
            // the alert zone number is cast to AlertZoneTreeNode above, so it must be one.
            dataController.NodeLinksChange(sender, relayGroup.Guid, changedNodes.Select(b => b.Guid));
        }

        /// <summary>
        /// Изменяет конфигурацию связки для лон-устройств
        /// </summary>
        /// <param name="node">Изменяемый узел</param>
        public static void ChangeLonDeviceConfig(CustomTreeNode node)
        {
            // Получаем родительское устройство, у которго надо сбросить конфиг
            var segmentDev = GetLonDeviceForPartition(node);
            // Nothing happens when no segment device is found above the node.
            if (segmentDev != null)
                segmentDev.DropProgrammed();
        }

        public static SegmentDevTreeNode GetLonDeviceForPartition(CustomTreeNode node)
        {
            SegmentDevTreeNode segmentDev = null;
            var parent = node;
            // Starts from the node itself. The walk stops at the top-level node without testing
            // it, so the result is the nearest SegmentDevTreeNode that has a parent, or null.
            while (parent.Parent != null)
            {
                if (parent is SegmentDevTreeNode)
                {
                    segmentDev = (SegmentDevTreeNode)parent;
                    break;
                }
                parent = parent.ParentNode;
            }

            return segmentDev;
        }

        public static void SetBshes8TrailsLonPartitionNumber(CustomTreeNode Part, int PartitionNumber)
        {
            SegmentDevTreeNode lonDev;
            CustomTreeNode node;

            // Part must be a direct child of the segment device; otherwise nothing changes.
            lonDev = Part.Parent as SegmentDevTreeNode;

            // Если не нашли родительский
            if (lonDev == null)
                return;

            // Проходим по всем дочерним узлам лон-скоя
            foreach (var child in lonDev.Nodes)
            {
                node = (CustomTreeNode)child;
                if (!(node is Bshes8TrailTreeNode))
                    continue;

                var devInfo = node.Info as DeviceCustomInfo;
                if (devInfo == null)
                    return;

                // Only direct children of the segment device whose local partition equals Part's
                // number are updated, together with their own relays.
                if (devInfo.LocalPartition == Part.Info.Number)
                {
                    ((Bshes8TrailTreeNode)node).GetDeviceInfo().PartitionNumber = PartitionNumber;

                    SetLonPartNumberForRelay((Bshes8TrailTreeNode)node, PartitionNumber);
                }
            }
        }

        /// <summary>
        /// Устанавливает номер лон-раздела для реле, принадлежащих линии
        /// пусков I-го раздела
        /// </summary>
        /// <param name="part">Раздел-родитель</param>
        /// <param name="partitionNumber">Номер лон-раздела</param>
        public static void SetStartIPartLonPartitionNumber(CustomTreeNode part, int partitionNumber)
        {
            SegmentDevTreeNode lonDevice;
            CustomTreeNode line;

            // Only direct StartSigLineDevTreeNode children of the controller are updated.
            lonDevice = part.Parent as SegmentDevTreeNode;

            // Если не нашли родительский
            if (lonDevice == null)
                return;

            // Проходим по всем дочежним объектам лон-контроллера
            foreach (var child in lonDevice.Nodes.OfType<StartSigLineDevTreeNode>())
            {
                line = (CustomTreeNode)child;

                var devInfo = line.Info as DeviceCustomInfo;
                if (devInfo == null)
                    return;

                // Если раздел соответствует нужному
                if (devInfo.LocalPartition == part.Info.Number)
                {
                    ((StartSigLineDevTreeNode)line).GetDeviceInfo().PartitionNumber = partitionNumber;

                    // Задаем номер лон-раздела для принадлежащих устройству реле
                    SetLonPartNumberForRelay((StartSigLineDevTreeNode)line, partitionNumber);
                }
            }
        }

        public static void SetBSLPartDevsLonPartitionNumber(CustomTreeNode Part, int PartitionNumber)
        {
            SegmentDevTreeNode lonDev;
            CustomTreeNode node;

            // The same matching rule as for Bshes8 trails applies here, for BSLChildTreeNode
            // children.
            lonDev = Part.Parent as SegmentDevTreeNode;

            // Если не нашли родительский
            if (lonDev == null)
                return;

            // Проходим по всем дочерним узлам лон-скоя
            foreach (var child in lonDev.Nodes)
            {
                node = (CustomTreeNode)child;
                if (!(node is BSLChildTreeNode))
                    continue;

                var devInfo = node.Info as DeviceCustomInfo;
                if (devInfo == null)
                    return;

                if (devInfo.LocalPartition == Part.Info.Number)
                {
                    ((BSLChildTreeNode)node).GetDeviceInfo().PartitionNumber = PartitionNumber;

                    SetLonPartNumberForRelay((BSLChildTreeNode)node, PartitionNumber);
                }
            }
        }

        public static void SetBR3PartDevsLonPartitionNumber(CustomTreeNode Part, int PartitionNumber)
        {
            SegmentDevTreeNode lonDev;
            CustomTreeNode node;

            lonDev = Part.Parent as SegmentDevTreeNode;

            // Если не нашли родительский
            if (lonDev == null)
                return;

            // Проходим по всем дочерним узлам лон-скоя
            foreach (var child in lonDev.Nodes)
            {
                node = (CustomTreeNode)child;
                var trailNode = node as BR3TrailTreeNode;
                if (trailNode == null) continue;

                var devInfo = node.Info as DeviceCustomInfo;
                // Children without DeviceCustomInfo are skipped and the walk goes on.
                if (devInfo == null)
                    continue;

                if (devInfo.LocalPartition == Part.Info.Number)
                {
                    trailNode.GetDeviceInfo().PartitionNumber = PartitionNumber;

                    SetLonPartNumberForRelay(trailNode, PartitionNumber);
                }
            }
        }
    }
}
