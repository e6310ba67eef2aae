/*
 * Wipes the configuration of one device on a BaseConfigThread and reports progress from 5 to 80
 * percent through ChangeGlobalProcess. The order is: drop encryption if needed, make the device
 * leave its domains, and have the device's programmer build clear data maps. Those maps are
 * written, after the CRC maps are reset first when the programmer supports ICheckCRC. Then the
 * device is reset and checked for being online. An optional new address replaces the device's
 * address for the run; the finally block restores the original and calls ClearNid on every exit.
 */
namespace Engine
{
using System;
using System.Windows.Forms;

    using System.Collections.Generic;

    using Core;
    using Core.DeviceTypes;
    using Core.Programmers;
    using Core.tree;
    using Localization;

    using Engine.Exceptions;

    public class ConfigCleaner : BaseConfigThread
    {
        /// <summary>
        /// Device info of the node being cleared; its Addres is swapped and restored during the
        /// run.
        /// </summary>
        private readonly DeviceCustomInfo currentDeviceInfo;

        /// <summary>
        /// Address to use for the run, or null to keep the device's own; its crypto key may be
        /// cleared by ThreadProc.
        /// </summary>
        private readonly IAddres newAddress;
        /// <summary>
        /// Original device address, saved by SetAdapterAddress only when newAddress is set.
        /// </summary>
        private IAddres currentAddress;

        /// <summary>
        /// The adapter node is looked up only when the segment names one; otherwise adapterNode
        /// stays null and no network interface address is set later.
        /// </summary>
        public ConfigCleaner(DeviceTreeNode ksNode, DeviceTreeNode node, IAdapter adapter, ChangeProgress changeProgress, IAddres newDeviceAddres)
            : base(ksNode, node, adapter, changeProgress, null)
        {
            log = ApplicationManager.Instance.GetLogger();
            log.Info("Clearing device {0}", node.Text);
            this.currentDeviceInfo = node.GetDeviceInfo();
            this.newAddress = newDeviceAddres;
            this.segmentInfo = node.Segment.Info as Segment;
            if (segmentInfo.GetAdapterNode() != Guid.Empty)
            {
                this.adapterNode = dc.GetNode(this, segmentInfo.GetAdapterNode()) as DeviceTreeNode;
                this.adapterInfo = this.adapterNode.GetDeviceInfo();
            }
        }

        public override void ThreadProc()
        {
            BaseProgrammer programmer = null;
            string concreteError = null;
            List<DataMap> maps = null;
            List<DataMap> mainMaps = null;
            List<DataMap> tempmainMaps = null;
            byte[] dataArray = null;
            object[] args = null;
            byte[] tempData = null;

            try
            {
                log.Info("Starting clearing");
                this.StartProcess(LocString.KeyToString("configProcessState_Starting"));
                if (this.adapterNode != null)
                {
                    this.SetNetInterfaceAddres(this.adapterInfo.Addres, 255);
                }

                // If the device is encrypted and either no new address is given or the new one
                // also has a key, encryption is switched off on the device; a failure returns at
                // once. If the new address has no key, only the stored key is dropped. The new
                // address's key is cleared in both cases.
                if (this.currentDeviceInfo.Addres.GetCryptoKey() != null)
                {
                    if (this.newAddress == null || this.newAddress.GetCryptoKey() != null)
                    {
                        this.ChangeGlobalProcess(5, LocString.KeyToString("configProcessState_SetKeyClear"));
                        if (this.SwitchEncript(this.currentDeviceInfo, this.currNode, null) == false)
                        {
                            return;
                        }
                    }
                    else
                    {
                        this.currentDeviceInfo.Addres.SetCryptoKey(null);
                    }

                    if (this.newAddress != null)
                    {
                        this.newAddress.SetCryptoKey(null);
                    }
                }

                // Runs after the encryption step, so SwitchEncript still sees the original address
                // while later steps use the new one.
                this.SetAdapterAddress();

                this.ChangeGlobalProcess(10, LocString.KeyToString("configProcessState_LeaveAllDomains"));
                if (this.LeaveDomain(this.currentDeviceInfo, this.currNode) == false)
                {
                    this.EndProcessWithError(LocString.KeyToString("configProcessState_DeviceNotResponds"));
                    return;
                }

                this.ChangeGlobalProcess(20, LocString.KeyToString("configProcessState_ProgrammerPreparation"));
                programmer = this.GetProgrammer(this.currentDeviceInfo);
                if (programmer == null)
                {
                    concreteError = string.Format(LocString.KeyToString("configProcessState_ProgrammerNotFound"), this.currNode.Text);
                    this.EndProcessWithError(concreteError);
                    return;
                }

                log.Info("Begin codes change process");  
                this.ChangeGlobalProcess(30, LocString.KeyToString("configProcessState_MemoryScanning"));
                // Clear must succeed before GetClearDataMaps is read.
                if (programmer.Clear(this.currNode) == false)
                {
                    concreteError = string.Format(LocString.KeyToString("configProcessState_ErrorWhileEditingMemory"), this.currNode.Text);
                    log.Error(concreteError);
                    this.EndProcessWithError(concreteError);
                    return;
                }

                maps = programmer.GetClearDataMaps();
                // Command 11 is sent with 0 before writing and with 1 in the finally block, but
                // only when there are maps. The closing command still goes out if a write fails or
                // throws.
                if (maps.Count > 0)
                {
                    dataArray = new byte[1];
                    this.adapter.SetCommand(this.currentDeviceInfo.Addres, 11, dataArray, 1);
                }

                try
                {
                    if (programmer is ICheckCRC)
                    {
                        // A checker is created if absent and reset. Its load maps and a main CRC
                        // map set to 0 are written, then it is dropped so the next use builds a
                        // fresh one.
                        if (this.currentDeviceInfo.CheckerCRC == null)
                        {
                            this.currentDeviceInfo.CheckerCRC = (programmer as ICheckCRC).GetCheckerCRC(this.currentDeviceInfo);
                        }

                        this.currentDeviceInfo.CheckerCRC.Reset();
                        tempmainMaps = this.currentDeviceInfo.CheckerCRC.GetLoadDataMaps();
                        this.WriteDataMaps(this.currentDeviceInfo.Addres, tempmainMaps);
                        this.currentDeviceInfo.CheckerCRC.SetMainCrc(0);
                        mainMaps = new List<DataMap>();
                        mainMaps.Add(this.currentDeviceInfo.CheckerCRC.GetMainCrcMap());
                        this.WriteDataMaps(this.currentDeviceInfo.Addres, mainMaps);
                        this.currentDeviceInfo.CheckerCRC = null;
                    }

                    this.ChangeGlobalProcess(40, LocString.KeyToString("configProcessState_SendMemoryOnDevice"));
                    if (this.WriteDataMaps(this.currentDeviceInfo.Addres, maps) == false)
                    {
                        args = new object[2];
                        args[0] = this.currNode.Text;
                        args[1] = this.currentDeviceInfo.Addres;
                        log.Error("Error while clearing device {0}, on address {1}", args);
                        this.EndProcessWithError(LocString.KeyToString("configProcessState_ProcessNotStopped"));
                        return;
                    }
                }
                finally
                {
                    if (maps.Count > 0)
                    {
                        tempData = new byte[1];
                        tempData[0] = 1;
                        this.adapter.SetCommand(this.currentDeviceInfo.Addres, 11, tempData, 1);
                    }
                }

                this.ChangeGlobalProcess(80, LocString.KeyToString("configProcessState_ResetDevice"));
                if (this.adapter.Reset(this.currentDeviceInfo.Addres) == false)
                {
                    this.EndProcessWithError(LocString.KeyToString("configProcessState_DeviceNotResponds"));
                    return;
                }

                // The device must be both reset and back online for result to become true.
                if (this.IsOnline(this.currentDeviceInfo) == false)
                {
                    this.EndProcessWithError(LocString.KeyToString("configProcessState_DeviceNotResponds"));
                    return;
                }

                this.result = true;
                this.EndProcess(string.Format(LocString.KeyToString("configProcessState_ClearingDevice"), this.currNode.Text));
            }
            catch (global::System.Threading.ThreadAbortException)
            {
                log.Error("Application was aborted by user");
            }
            catch (StopConfigThreadException)
            {
                log.Error("Application was aborted by user");
            }
            catch (global::System.Exception)
            {
                log.Error("Unknown exception");
                this.EndProcessWithError(LocString.KeyToString("configProcessState_Abort"));
            }
            finally
            {
                this.ResetAdapterAddress();
                this.ClearNid(this.currentDeviceInfo);
            }
        }

        /// <summary>
        /// Does nothing without a new address, so ResetAdapterAddress then does nothing as well.
        /// </summary>
        private void SetAdapterAddress()
        {
            if (this.newAddress != null)
            {
                this.currentAddress = this.currentDeviceInfo.Addres;
                this.currentDeviceInfo.Addres = this.newAddress;
            }
        }

        private void ResetAdapterAddress()
        {
            if (this.newAddress != null && this.currentAddress != null)
            {
                this.currentDeviceInfo.Addres = this.currentAddress;
                // The restored address takes the new address's key, which ThreadProc has set to
                // null whenever the device was encrypted.
                this.currentDeviceInfo.Addres.SetCryptoKey(this.newAddress.GetCryptoKey());
            }
        }
    }
}
