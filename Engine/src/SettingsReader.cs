/*
 * Reads a device's settings through its KS node and stores them in the device's tree info. The KS
 * device is programmed first and supplies the data maps that describe the device. The device then
 * gets an address and a NID, which are checked against the data controller. Its own data maps are
 * then read and mapped into its info. Subsystem devices get extra read passes, and the segment CRC
 * is rechecked at the end. Every failure throws, and the catch blocks at the end of ThreadProc
 * report it.
 */
namespace Engine
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows.Forms;
    using Core;
    using Core.Common;
    using Core.ConfigCreation;
    using Core.DeviceTypes;
    using Core.Logger;
    using Core.Programmers;
    using Core.tree;
    using DataManager;
    using Engine.Exceptions;
    using Engine.Utils;
    using Localization;

    public class SettingsReader : BaseConfigThread
    {
        /// <summary>
        /// Info of the device whose settings are read. It is filled first from the KS data and then
        /// from the device itself, and it receives an address, a NID and a programmer along the
        /// way.
        /// </summary>
        private readonly DeviceCustomInfo currentInfo;

        /// <summary>
        /// Info of the KS node through which the device is reached. Its programmer is loaded first
        /// and supplies the data maps for the current device.
        /// </summary>
        private readonly DeviceCustomInfo ksInfo;

        /// <summary>
        /// Both Info values are cast with as, so a node whose Info is not DeviceCustomInfo leaves
        /// its field null. ThreadProc checks for that first and fails the run, so the constructor
        /// does not throw for it.
        /// </summary>
        public SettingsReader(CustomTreeNode ksNode, CustomTreeNode node, IAdapter adapter, ChangeProgress changeProgress)
            : base(ksNode as DeviceTreeNode, node, adapter, changeProgress, null)
        {
            this.ksInfo = ksNode.Info as DeviceCustomInfo;
            this.currentInfo = node.Info as DeviceCustomInfo;
            this.segmentInfo = node.Segment.Info as Segment;

            // When the adapter's own NID is already registered in the data controller, that node
            // is kept as adapterNode. ThreadProc uses it to tell whether the device being read is
            // the adapter itself.
            IAddres ksNid = adapter.GetAdapterNid();
            if (this.dc.IsContainsNid(this, Arrays.ArrayToString(ksNid.GetNID())))
            {
                this.adapterNode = this.dc.GetNode(this, Arrays.ArrayToString(ksNid.GetNID())) as DeviceTreeNode;
            }
        }

        #region Overrides of BaseConfigThread

        public override void ThreadProc()
        {
            try
            {
                this.log.Info("Начало чтения конфигурации");

                // Each failure below throws a bare Exception, so the single general catch at the
                // end logs it and calls EndProcessWithError. The exception carries no message; the
                // log line written before it carries the details.
                if (this.ksInfo == null || this.currentInfo == null)
                {
                    this.log.Error("Ошибка ПО. У устройства нет информации об устройстве KS или Comunication");
                    throw new Exception();
                }

                this.ChangeCurrentDescription(string.Format(LocString.KeyToString("COMP_ENG_SR_ReadKS"), this.ksNode.Text));
                // The KS side goes first: its programmer is chosen, then it is programmed at 30
                // percent progress, then the data maps for the current device are read from it and
                // mapped into currentInfo with a null map.
                this.ksInfo.Programmer = this.GetProgrammer(ksInfo);
                if (this.ksInfo.Programmer == null)
                {
                    this.log.Error("Нет соответствующего программировщика для устройства {0}.NID = {1}", this.ksNode.Text, this.ksInfo.Addres);
                    throw new Exception();
                }

                this.ChangeGlobalProcess(30, LocString.KeyToString("COMP_ENG_SR_ConfigKS"));
                if (!this.ksInfo.Programmer.Programm(this.ksNode))
                {
                    this.log.Error("Ошибка трансляции конфигурации в {0}", this.ksNode.Text);
                    throw new Exception();
                }

                List<DataMap> dataMaps = this.ksInfo.Programmer.GetDataMapsFor(this.currentInfo);
                if (!this.ReadDataMaps(this.ksInfo, dataMaps))
                {
                    this.log.Error("Ошибка чтения данных для {0}. NID = {1}", this.ksNode.Text, this.ksInfo.Addres);
                    throw new Exception();
                }
                this.ksInfo.Programmer.MapToObj(this.currentInfo, null);

                this.ChangeCurrentDescription(string.Format(LocString.KeyToString("COMP_ENG_SR_ReadDevice"), this.currNode.Text));
                // The address is rebuilt by the nf factory before the device programmer is chosen,
                // and GetNid needs both of them.
                this.currentInfo.Addres = this.nf.CreateAddres(this.currentInfo);
                this.currentInfo.Programmer = this.GetProgrammer(this.currentInfo);
                if (this.currentInfo.Programmer == null)
                {
                    this.log.Error("Нет соответствующего программировщика для устройства {0}.NID = {1}", this.currNode.Text, this.currentInfo.Addres);
                    throw new Exception();
                }

                IAddres nid = this.GetNid(this.currNode, this.currentInfo.Addres);
                if (nid == null || nid.GetNID() == null)
                {
                    this.log.Error(LocString.KeyToString("COMP_ENG_SR_CantGetNID"), true, this.currNode.Text, this.currentInfo.Addres);
                    throw new Exception();
                }

                string newGuid = Arrays.ArrayToString(nid.GetNID());
                // A device with no NID yet is new, so the NID just read must not already belong to
                // another node. A device that already has a NID must report the same value as its
                // stored NidAddres, or the run stops. The cast assumes a LonDevice; any other type
                // raises InvalidCastException, which ends as a reading error.
                if (this.currentInfo.Addres.GetNID() == null)
                {
                    if (this.dc.IsContainsNid(this, newGuid))
                    {
                        CustomTreeNode guidnode = this.dc.GetNode(this, newGuid);
                        this.log.Error(LocString.KeyToString("COMP_ENG_SR_ConflictNID"), true, newGuid, this.currNode.Text, guidnode.Text);
                        throw new Exception();
                    }
                }
                else
                {
                    if (((LonDevice)this.currentInfo).NidAddres != newGuid)
                    {
                        this.log.Error(LocString.KeyToString("COMP_ENG_SR_NIDChanged"), true);
                        throw new Exception();
                    }
                }

                // NID and PID are written into the address only after the checks pass. The NID is
                // registered only once, so rereading a known device does not add it again.
                this.currentInfo.Addres.SetNID(nid.GetNID());
                this.currentInfo.Addres.SetPID(nid.GetPID());
                if (!this.dc.IsContainsNid(this, newGuid))
                {
                    this.dc.SetNid(this, newGuid, this.currNode);
                }

                ((LonDevice)this.currentInfo).IsNeedSetAddress = false;

                dataMaps = this.currentInfo.Programmer.GetReadDataMaps(this.currNode, true);
                // The last argument is true only when the device being read is the adapter node
                // found in the constructor.
                if (!this.ReadDataMaps(this.currentInfo, dataMaps, this.adapterNode != null && this.adapterNode.Guid == this.currNode.Guid))
                {
                    throw new Exception();
                }

                foreach (var dat in dataMaps)
                {
                    this.currentInfo.Programmer.MapToObj(this.currentInfo, dat);
                }

                // A device with a SubSystemProgrammer and a Number other than 1 needs further read
                // passes. Its segment programmer is looked up together with the KS info.
                if (this.currentInfo.Programmer is SubSystemProgrammer && this.currentInfo.Number != 1)
                {
                    this.segmentInfo.Programmer = this.GetProgrammer(this.segmentInfo, this.ksInfo);
                    if (this.segmentInfo.Programmer == null)
                    {
                        log.Error("Не найден программировщик для устройства {0}", ((TreeNode)this.ksInfo.Owner).Text);
                        throw new Exception();
                    }

                    // Each pass first honours a stop request, then fetches the non-initial data
                    // maps. The loop goes on while both reads succeed. ReadConfig is skipped once
                    // ReadDataMaps fails, and either one returning false ends the loop without an
                    // error.
                    do
                    {
                        if (this.stop)
                        {
                            throw new StopConfigThreadException();
                        }

                        dataMaps = this.currentInfo.Programmer.GetReadDataMaps(this.currNode, false);
                    }
                    while (this.ReadDataMaps(this.currentInfo, dataMaps) && this.currentInfo.Programmer.ReadConfig(this.currNode));

                    this.segmentInfo.Programmer.ReadConfig(
                        this.ksNode,
                        this.currNode);
                }

                ApplicationManager.Instance.Programmed(currNode);

                // The holder is disposed by using even when CheckCRC throws.
                using (ConfigModeSingle.GetHolder())
                {
                    this.CheckCRC();
                }

                // result is set only on this success path, just before the finished message.
                this.result = true;

                this.EndProcess(string.Format(LocString.KeyToString("COMP_ENG_SR_Finished"), this.currNode.Text));
            }
            catch (ThreadAbortException)
            {
                // Both stop paths only log, and the runtime rethrows ThreadAbortException after
                // this block. CheckCRC also ends through StopConfigThreadException after reporting
                // its own error, so that error is not reported twice.
                this.log.Error("Процесс чтения остановлен");
            }
            catch (StopConfigThreadException)
            {
                this.log.Error("Процесс чтения остановлен");
            }
            catch (Exception)
            {
                this.log.Error("Ошибка чтения");

                this.EndProcessWithError(LocString.KeyToString("COMP_ENG_SR_ReadingError"));
            }
        }

        /// <summary>
        /// Recomputes the segment controller's CRC from the data maps of every device in the
        /// segment and compares it with the chip. It returns quietly when the segment has no
        /// controller, when the controller's Info is not DeviceCustomInfo, or when its programmer
        /// does not implement ICheckCRC.
        /// </summary>
        private void CheckCRC()
        {
            this.segmentNode = (SegmentTreeNode)this.segmentInfo.Owner;
            DeviceTreeNode controller =this.dc.GetSegmentControllerNode(this, this.segmentNode.Guid);
            if (controller == null)
            {
                return;
            }

            DeviceCustomInfo info = controller.Info as DeviceCustomInfo;
            if (info == null)
            {
                return;
            }

            if (info.Programmer is ICheckCRC)
            {
                info.CheckerCRC = ((ICheckCRC)info.Programmer).GetCheckerCRC(info);

                // The list starts with the controller's own maps. Each device, the controller
                // included, then adds the maps the controller holds for it.
                List<DataMap> dataMaps = info.Programmer.GetDataMaps();
                foreach (CustomTreeNode deviceNode in this.dc.GetDevices(this, this.segmentNode.Guid))
                {
                    LonDevice devInfo = (LonDevice)deviceNode.Info;
                    // Every device other than the controller is reprogrammed before its maps are
                    // added. A device with no programmer ends CheckCRC at once, with no CRC
                    // processing. A failed programming reports the error and throws
                    // StopConfigThreadException, so ThreadProc only logs it.
                    if (controller.Guid != deviceNode.Guid)
                    {
                        devInfo.Programmer = DevFactory.Instance.GetProgrammer(devInfo);

                        if (devInfo.Programmer == null)
                        {
                            return;
                        }

                        this.log.Info("Программирование CRC");
                        if (!devInfo.Programmer.Programm(deviceNode as DeviceTreeNode))
                        {
                            string message = string.Format(LocString.KeyToString("COMP_ENG_SR_GroupProgrammingError"), deviceNode.Text);
                            this.log.Error(message);
                            this.EndProcessWithError(message);
                            throw new StopConfigThreadException();
                        }
                    }

                    dataMaps.AddRange(info.Programmer.GetDataMapsFor(devInfo));
                }

                // ProcessCRC works on the whole list, then the current CRC is applied and the main
                // CRC map is read from the controller. The result of that read is not checked.
                info.CheckerCRC.ProcessCRC(dataMaps);

                info.CheckerCRC.ApplyCurrentCRC();

                List<DataMap> crcMaps = new List<DataMap>();
                crcMaps.Add(info.CheckerCRC.GetMainCrcMap());

                this.ReadDataMaps(info, crcMaps);
                // If the checker still needs data, the load maps are read at 95 percent and the
                // WasProgrammed flag is cleared on the controller. Otherwise the controller is
                // marked programmed.
                if (info.CheckerCRC.IsNeedReadCRC())
                {
                    this.ChangeGlobalProcess(95, LocString.KeyToString("COMP_ENG_SR_ReadParamInChip"));

                    crcMaps = info.CheckerCRC.GetLoadDataMaps();
                    this.ReadDataMaps(info, crcMaps);

                    controller.State &= ~TreeNodeState.WasProgrammed;
                }
                else
                {
                    controller.Programmed();
                }
            }
        }

        #endregion
    }
}
