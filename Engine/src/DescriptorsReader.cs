using System;
using System.Collections.Generic;
using System.Threading;
using Core;
using Core.ConfigCreation;
using Core.DeviceTypes;
using Core.Programmers;
using Core.tree;
using Engine.Exceptions;
using Localization;

namespace Engine
{
    /// <summary>
    /// Поток чтения (или записи) описателей сегмента, которые хранит его контроллер: названий
    /// устройств, разделов, групп разделов, групп реле, пользователей и групп пользователей.
    /// </summary>
    public class DescriptorsReader : BaseConfigReader
    {
        private readonly bool writeMode;
        private readonly List<Guid> editedNodes = new List<Guid>();

        /// <summary>
        /// Создание потока
        /// </summary>
        /// <param name="node">сегмент</param>
        /// <param name="adapter">адаптер</param>
        /// <param name="changeProgress">ход работы</param>
        /// <param name="readWrite">true - записать описатели в контроллер, false - считать их из него</param>
        public DescriptorsReader(DeviceTreeNode node, IAdapter adapter, ChangeProgress changeProgress, bool readWrite)
            : base(null, node, adapter, changeProgress, null)
        {
            log.Info("Descriptors of segment {0}: {1}", node.Text, readWrite ? "write" : "read");
            writeMode = readWrite;
            segmentNode = node as SegmentTreeNode;
            segmentInfo = node.Info as Segment;
            systemInfo = node.System.Info as Core.DeviceTypes.System;
            ksNode = dc.GetSegmentControllerNode(this, node.Guid);
            if (segmentInfo.GetAdapterNode() != Guid.Empty)
            {
                adapterNode = dc.GetNode(this, segmentInfo.GetAdapterNode()) as DeviceTreeNode;
                if (adapterNode != null)
                    adapterInfo = adapterNode.GetDeviceInfo();
            }
        }

        /// <summary>
        /// Узлы, описатели которых были считаны
        /// </summary>
        public List<Guid> GetEditedNodes()
        {
            return editedNodes;
        }

        public override void ThreadProc()
        {
            bool netInterfaceChanged = false;
            try
            {
                StartProcess(LocString.KeyToString(writeMode ? "DescriptorsReader.Writing" : "DescriptorsReader.Reading"));
                if (ksNode == null)
                {
                    EndProcessWithError(LocString.KeyToString("DescriptorsReader.NoController"));
                    return;
                }
                DeviceCustomInfo ksInfo = ksNode.GetDeviceInfo();
                if (adapterInfo != null)
                {
                    netInterfaceChanged = true;
                    SetNetInterfaceAddres(adapterInfo.Addres, 255);
                }
                ChangeGlobalProcess(10, string.Format(LocString.KeyToString("DescriptorsReader.Programmer"), ksNode.Text));
                segmentInfo.Programmer = GetProgrammer(segmentInfo, ksInfo);
                AbstractSegmentProg segmentProg = segmentInfo.Programmer as AbstractSegmentProg;
                if (segmentProg == null)
                {
                    EndProcessWithError(string.Format(LocString.KeyToString("DescriptorsReader.NoProgrammer"), ksNode.Text));
                    return;
                }
                editedNodes.Clear();
                using (ConfigModeSingle.GetHolder())
                {
                    ChangeGlobalProcess(15, LocString.KeyToString("DescriptorsReader.Devices"));
                    if (!ProcessDescriptors(ksInfo, segmentProg, segmentProg.GetDevicesDescriptors(segmentNode, ksNode)))
                        return;
                    ChangeGlobalProcess(30, LocString.KeyToString("DescriptorsReader.Partitions"));
                    if (!ProcessDescriptors(ksInfo, segmentProg, segmentProg.GetPartitionsDescriptors(segmentNode, ksNode)))
                        return;
                    ChangeGlobalProcess(45, LocString.KeyToString("DescriptorsReader.PartitionGroups"));
                    if (!ProcessDescriptors(ksInfo, segmentProg, segmentProg.GetPartitionGroupsDescriptors(segmentNode, ksNode)))
                        return;
                    ChangeGlobalProcess(60, LocString.KeyToString("DescriptorsReader.RelayGroups"));
                    if (!ProcessDescriptors(ksInfo, segmentProg, segmentProg.GetRelayGroupsDescriptors(segmentNode, ksNode)))
                        return;
                    ChangeGlobalProcess(75, LocString.KeyToString("DescriptorsReader.Users"));
                    if (!ProcessDescriptors(ksInfo, segmentProg, segmentProg.GetUsersDescriptors(segmentNode, ksNode)))
                        return;
                    ChangeGlobalProcess(90, LocString.KeyToString("DescriptorsReader.UserGroups"));
                    if (!ProcessDescriptors(ksInfo, segmentProg, segmentProg.GetUserGroupsDescriptors(segmentNode, ksNode)))
                        return;
                }
                result = true;
                EndProcess(string.Format(LocString.KeyToString(writeMode ? "DescriptorsReader.Written" : "DescriptorsReader.Read"), segmentNode.Text));
            }
            catch (ThreadAbortException)
            {
                log.Error("Descriptors process was stopped");
            }
            catch (StopConfigThreadException)
            {
                log.Error("Descriptors process was stopped");
            }
            catch (Exception ex)
            {
                log.Error("Descriptors process failed", ex);
                EndProcessWithError(LocString.KeyToString("DescriptorsReader.Abort"));
            }
            finally
            {
                if (netInterfaceChanged)
                {
                    SetNetInterfaceAddres(adapterInfo.Addres, segmentInfo.Number);
                }
            }
        }

        private bool ProcessDescriptors(DeviceCustomInfo ksInfo, AbstractSegmentProg segmentProg, Dictionary<CustomTreeNode, DataMap> descriptors)
        {
            if (writeMode)
            {
                Dictionary<CustomTreeNode, DataMap> toWrite = new Dictionary<CustomTreeNode, DataMap>();
                foreach (KeyValuePair<CustomTreeNode, DataMap> pair in descriptors)
                    toWrite.Add(pair.Key, pair.Value);
                segmentProg.ProcessDevicesDescriptorsToArray(toWrite);
                if (!WriteDataMaps(ksInfo, toWrite))
                {
                    log.Error("Error writing descriptors to {0}, address {1}", ksNode.Text, ksInfo.Addres);
                    EndProcessWithError(string.Format(LocString.KeyToString("DescriptorsReader.WriteError"), ksNode.Text));
                    return false;
                }
                return true;
            }
            if (!ReadDataMaps(ksInfo, descriptors))
            {
                log.Error("Error reading descriptors from {0}, address {1}", ksNode.Text, ksInfo.Addres);
                EndProcessWithError(string.Format(LocString.KeyToString("DescriptorsReader.ReadError"), ksNode.Text));
                return false;
            }
            segmentProg.ProcessDevicesDescriptorsToString(descriptors);
            foreach (KeyValuePair<CustomTreeNode, DataMap> pair in descriptors)
                editedNodes.Add(pair.Key.Guid);
            return true;
        }
    }
}
