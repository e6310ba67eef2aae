/*
 * Runs one configuration pass on a background worker: it programs a node named "ks", and, when a
 * different device is the current node, that device too, through the adapter over the segment's
 * network. The constructor resolves the segment, system and optional adapter from the tree nodes.
 * ThreadProc then works in a fixed order: switch the network interface if needed, update
 * addresses, obtain programmers, clean and write data maps, switch encryption, mark related tree
 * nodes as programmed, then reset or wink the device. Every failure ends the process through
 * EndProcessWithError and returns early. A finally block restores the network interface whenever
 * it was switched.
 */
using System;
using System.Windows.Forms;

namespace Engine {
    /// <summary>
    /// Worker whose result is set to true only when ThreadProc reaches its last step. Progress is
    /// reported through ChangeGlobalProcess percentages.
    /// </summary>
    public class ConfigLoader : BaseConfigThread {
        private readonly Core.DeviceTypes.LonDevice deviceInfo;
        private readonly Core.DeviceTypes.LonDevice ksInfo;
        private readonly Core.tree.SegmentTreeNode segmentNode;
        private readonly Core.IAddres newKsAddres;
        private readonly Core.IAddres newDeviceAddres;
        /// <summary>
        /// Selects the branch in ProcessDescriptors. SyncDescriptors sets it to true before any
        /// descriptor work.
        /// </summary>
        private bool isWriteMode;
        /// <summary>
        /// Collects node Guids in the read branch of ProcessDescriptors. SyncDescriptors clears it
        /// at the start of each sync.
        /// </summary>
        private readonly System.Collections.Generic.List<System.Guid> readGuids;
        /// <summary>
        /// Set when the adapter's address was temporarily replaced. It makes the outer finally in
        /// ThreadProc restore that address and adds the adapter's data maps to the ks maps.
        /// </summary>
        private bool netInterfaceChanged;
        public ConfigLoader(Core.tree.DeviceTreeNode ksNode, Core.tree.CustomTreeNode node, Core.IAdapter adapter, ChangeProgress changeProgress, ShowSpeed showSpeed, Core.IAddres newKsAddres, Core.IAddres newDeviceAddres) : base(ksNode, node, adapter, changeProgress, showSpeed) {
            readGuids = new System.Collections.Generic.List<System.Guid>();
            log.Info(StringTable.Get(1571059255), node.Text);
            Core.DeviceTypes.LonDevice lonDevice = node.Info as Core.DeviceTypes.LonDevice;
            ksInfo = ksNode.Info as Core.DeviceTypes.LonDevice;
            this.newKsAddres = newKsAddres;
            this.newDeviceAddres = newDeviceAddres;
            segmentNode = ksNode.Segment;
            segmentInfo = segmentNode.Info as Core.DeviceTypes.Segment;
            deviceInfo = lonDevice;
            systemInfo = ksNode.System.Info as Core.DeviceTypes.System;
            // adapterNode and adapterInfo are assigned only when the segment names an adapter
            // node. Later code treats a null adapterNode as "no adapter".
            if (segmentInfo.GetAdapterNode() != Guid.Empty) {
                adapterNode = dc.GetNode(this, segmentInfo.GetAdapterNode()) as Core.tree.DeviceTreeNode;
                adapterInfo = adapterNode.GetDeviceInfo();
            }
        }
        public override void ThreadProc() {
            string message = String.Empty;
            bool cryptoChanged = false, checkCrc;
            Core.BaseMessage macMessage = null;
            StartupManager startupManager = null;
            System.Collections.Generic.List<Core.Common.PairGuids> pairs = null;
            Core.IMultipleAddress multipleAddress;
            try {
                log.Info(StringTable.Get(1571060609));
                StartProcess(Localization.LocString.KeyToString(StringTable.Get(1571060564)));
                // The interface is switched only when an adapter exists, and then only if one of
                // these holds: the ks has no NID yet, the adapter is not marked WasProgrammed, an
                // encryption switch is pending, or the ks gets a new address. While programming
                // runs it uses 255 in place of the segment number.
                if (adapterNode != null && ((ksInfo.Addres.GetNID() == null || (adapterNode.State & Core.tree.TreeNodeState.WasProgrammed) != Core.tree.TreeNodeState.WasProgrammed || IsNeedSwitchEncript(ksInfo)) || newKsAddres != null)) {
                    netInterfaceChanged = true;
                    SetNetInterfaceAddres(adapterInfo.Addres, 255);
                }
                // Computed before UpdateAddres can change anything. The stored CRC is only trusted
                // for a non-imported ks whose address stays the same.
                checkCrc = (!ksInfo.WasImported && newKsAddres == null);
                ChangeGlobalProcess(5, String.Format(Localization.LocString.KeyToString(StringTable.Get(1571060538)), ksNode.Text));
                if (!UpdateAddres(newKsAddres, ksInfo, ksNode))
                    return;
                ChangeGlobalProcess(10, String.Format(Localization.LocString.KeyToString(StringTable.Get(1571060480)), ksNode.Text));
                segmentInfo.Programmer = GetProgrammer(segmentInfo, ksInfo);
                if (segmentInfo.Programmer == null)
                    return;
                // The steps inside run only when the current node is a separate device rather than
                // the ks itself.
                if (currNode.Guid != ksNode.Guid) {
                    // The device may need a newer ks firmware than the one installed. For example,
                    // a required version of 5 against an installed 4 aborts here, before the
                    // device is touched.
                    if (deviceInfo.GetRequiredKsgFirmwareVersion() > ksInfo.FirmwareVersion) {
                        message = String.Format(Localization.LocString.KeyToString(StringTable.Get(1571060454)), currNode.Text, deviceInfo.GetRequiredKsgFirmwareVersion());
                        EndProcessWithError(message);
                        return;
                    }
                    ChangeGlobalProcess(15, String.Format(Localization.LocString.KeyToString(StringTable.Get(1571060538)), currNode.Text));
                    if (!UpdateAddres(newDeviceAddres, deviceInfo, currNode))
                        return;
                    ChangeGlobalProcess(20, String.Format(Localization.LocString.KeyToString(StringTable.Get(1571060480)), currNode.Text));
                    deviceInfo.Programmer = GetProgrammer(deviceInfo);
                    if (deviceInfo.Programmer == null)
                        return;
                    if (deviceInfo.EnableMAC) {
                        // When the current node is the adapter, a null address is passed instead
                        // of the device address. The returned bytes are stored as the MAC text
                        // only if both the message and its data are present.
                        macMessage = adapter.ReadRAM(IsAdapterCurrent() ? null : deviceInfo.Addres, 6, 7);
                        if (macMessage != null) {
                            if (macMessage.Data != null) {
                                deviceInfo.MacAddres = Utils.Arrays.ArrayToString(macMessage.Data);
                            }
                        }
                    }
                }
                // Both nodes' maps are cleaned before any programming. The device is cleaned only
                // when it differs from the ks.
                if (!CleanDataMaps(ksNode, ksInfo.Programmer))
                    return;
                if (ksNode.Guid != currNode.Guid) {
                    if (!CleanDataMaps(currNode, deviceInfo.Programmer))
                        return;
                }
                startupManager = ApplicationManager.Instance.GetEventStartupManager();
                if (startupManager != null) {
                    // On a CRC mismatch the user must confirm with Yes. Any other answer logs the
                    // refusal and ends the process before anything is programmed.
                    if (checkCrc && !startupManager.IsCRCCorrect(ksNode.SegmentGuid)) {
                        if (Core.MessageBox.Show(
                                Localization.LocString.KeyToString(StringTable.Get(1571060428)),
                                Localization.LocString.KeyToString(StringTable.Get(1571060435)), MessageBoxButtons.YesNo,
                                MessageBoxIcon.Exclamation) != DialogResult.Yes) {
                            log.Error(StringTable.Get(1571060409));
                            EndProcessWithError(Localization.LocString.KeyToString(StringTable.Get(1571060228)));
                            return;
                        }
                    }
                }
                ChangeGlobalProcess(30, Localization.LocString.KeyToString(StringTable.Get(1571060202)));
                // The ks is programmed first, then the separate device. A failure in either step
                // reports currNode's text.
                if (!ksInfo.Programmer.Programm(ksNode)) {
                    message = String.Format(Localization.LocString.KeyToString(StringTable.Get(1571050653)), currNode.Text);
                    log.Error(message);
                    EndProcessWithError(message);
                    return;
                }
                if (ksNode.Guid != currNode.Guid) {
                    ChangeGlobalProcess(50, Localization.LocString.KeyToString(StringTable.Get(1571060202)));
                    if (!deviceInfo.Programmer.Programm(currNode)) {
                        message = String.Format(Localization.LocString.KeyToString(StringTable.Get(1571050653)), currNode.Text);
                        log.Error(message);
                        EndProcessWithError(message);
                        return;
                    }
                }
                // Runs only when the ks encryption state must change. A registered command
                // executor is first given a single pair holding the ks Guid.
                if (IsNeedSwitchEncript(ksInfo)) {
                    if (ApplicationManager.Instance.GetProgrammer().CommandExecutor != null) {
                        pairs = new System.Collections.Generic.List<Core.Common.PairGuids>();
                        pairs.Add(new Core.Common.PairGuids(ksNode.Guid));
                        ApplicationManager.Instance.GetProgrammer().CommandExecutor.ExecuteCommand(new Guid(StringTable.Get(1571060208)), pairs, new Core.Commands.Params.BaseParams());
                    }
                    multipleAddress = ksInfo as Core.IMultipleAddress;
                    // Compares the crypto state of the first ks address with the system setting.
                    // On a mismatch, a clear map is written through ProcessCrc, and cryptoChanged
                    // later drops the programmed flag on every device in the segment.
                    // netInterfaceChanged is also re-armed so the adapter gets the new key in
                    // finally.
                    if (multipleAddress.GetAddres(0).IsCryptoEnable() != systemInfo.IsCryptoEnable) {
                        System.Collections.Generic.List<Core.Programmers.DataMap> clearMap = ((Core.Programmers.SubSystemProgrammer)ksInfo.Programmer).GetClearDeviceMap();
                        ChangeGlobalProcess(21, Localization.LocString.KeyToString(StringTable.Get(1571060133)));
                        if (!ProcessCrc(ksNode, ksInfo.Programmer as Core.Programmers.ICheckCRC, clearMap, false)) {
                            EndProcessWithError(
                                String.Format(Localization.LocString.KeyToString(StringTable.Get(1571060108)), ksNode.Text));
                            return;
                        }
                        cryptoChanged = true;
                        netInterfaceChanged = adapterNode != null;
                    }
                    ChangeGlobalProcess(25,
                        String.Format(Localization.LocString.KeyToString(StringTable.Get(1571060114)), ksNode.Text));
                    if (!SwitchEncript(ksInfo, ksNode, systemInfo.CryptoKey))
                        return;
                }
                if (IsNeedSwitchEncript(deviceInfo)) {
                    ChangeGlobalProcess(30,
                        String.Format(Localization.LocString.KeyToString(StringTable.Get(1571060114)), currNode.Text));
                    if (!SwitchEncript(deviceInfo, currNode, systemInfo.CryptoKey))
                        return;
                }
                // dataMaps belong to the device. ksDataMaps are the ks-side maps that describe
                // that device, plus the adapter's maps when the interface was switched.
                System.Collections.Generic.List<Core.Programmers.DataMap> dataMaps = deviceInfo.Programmer.GetDataMaps();
                var ksDataMaps = ksInfo.Programmer.GetDataMapsFor(deviceInfo);
                if (netInterfaceChanged)
                    ksDataMaps.AddRange(ksInfo.Programmer.GetDataMapsFor(adapterInfo));
                // A ks programmer that implements ICheckCRC writes through ProcessCrc. Otherwise
                // both map sets are written directly with WriteDataMaps.
                if (ksInfo.Programmer is Core.Programmers.ICheckCRC) {
                    // When the device is the ks itself, both map lists are merged and written in a
                    // single ks pass.
                    if (deviceInfo == ksInfo) {
                        ksDataMaps.AddRange(dataMaps);
                        if (!ProgramKsDataMaps(ksDataMaps))
                            return;
                    } else {
                        try {
                            // SetCommand 11 with 0 is sent only when there are maps and the device
                            // type needs it, and a null reply aborts. The finally below sends 11
                            // with 1 under the same condition, so it runs even after an early
                            // return or an exception.
                            if (dataMaps.Count > 0 && NeedsProgrammingMode(deviceInfo) &&
                                adapter.SetCommand(IsAdapterCurrent() ? null : deviceInfo.Addres, 11, new byte[] {0}, 1) == null) {
                                EndProcessWithError(log.Error(Localization.LocString.KeyToString(StringTable.Get(1571060088)),
                                    currNode.Text));
                                return;
                            }
                            if (deviceInfo.Programmer is Core.Programmers.ICheckCRC) {
                                ChangeGlobalProcess(60,
                                    Localization.LocString.KeyToString(StringTable.Get(1571060133)));
                                if (!ProcessCrc(currNode, deviceInfo.Programmer as Core.Programmers.ICheckCRC, dataMaps,
                                        true)) {
                                    EndProcessWithError(String.Format(
                                        Localization.LocString.KeyToString(StringTable.Get(1571060108)),
                                        currNode.Text));
                                    return;
                                }
                            } else {
                                ChangeGlobalProcess(60, Localization.LocString.KeyToString(StringTable.Get(1571060133)));
                                // Progress for the device write runs from 60 to 80.
                                // ProgramKsDataMaps then reports 80 for the ks maps.
                                if (!WriteDataMaps(IsAdapterCurrent() ? null : deviceInfo.Addres, dataMaps, 60, 80)) {
                                    log.Error(StringTable.Get(1571060063), currNode.Text, deviceInfo.Addres);
                                    EndProcessWithError(
                                        String.Format(Localization.LocString.KeyToString(StringTable.Get(1571060108)),
                                            currNode.Text));
                                    return;
                                }
                            }
                            if (!ProgramKsDataMaps(ksDataMaps))
                                return;
                        } finally {
                            if (dataMaps.Count > 0 && NeedsProgrammingMode(deviceInfo))
                                adapter.SetCommand(IsAdapterCurrent() ? null : deviceInfo.Addres, 11, new byte[] {1}, 1);
                        }
                    }
                } else {
                    ChangeGlobalProcess(60, Localization.LocString.KeyToString(StringTable.Get(1571060133)));
                    // In this branch the 11/0 command is sent before the try. If it fails, the
                    // method returns without the matching 11/1 from the finally.
                    if (dataMaps.Count > 0 && NeedsProgrammingMode(deviceInfo) &&
                        adapter.SetCommand(deviceInfo.Addres, 11, new byte[] {0}, 1) == null) {
                        EndProcessWithError(log.Error(Localization.LocString.KeyToString(StringTable.Get(1571060088)),
                            currNode.Text));
                        return;
                    }
                    try {
                        if (!WriteDataMaps(deviceInfo.Addres, dataMaps, 60, 80)) {
                            log.Error(StringTable.Get(1571060063), currNode.Text, deviceInfo.Addres);
                            EndProcessWithError(
                                String.Format(Localization.LocString.KeyToString(StringTable.Get(1571060108)), currNode.Text));
                            return;
                        }
                        ChangeGlobalProcess(80, Localization.LocString.KeyToString(StringTable.Get(1571060133)));
                        // The ks maps take progress 80 to 95 and are written only after the device
                        // maps succeed.
                        if (!WriteDataMaps(ksInfo.Addres, ksDataMaps, 80, 95)) {
                            log.Error(StringTable.Get(1571060063), ksNode.Text, ksInfo.Addres);
                            EndProcessWithError(
                                String.Format(Localization.LocString.KeyToString(StringTable.Get(1571060108)), ksNode.Text));
                            return;
                        }
                    } finally {
                        if (dataMaps.Count > 0 && NeedsProgrammingMode(deviceInfo))
                            adapter.SetCommand(deviceInfo.Addres, 11, new byte[] {1}, 1);
                    }
                    // Descriptor sync is on unless the configuration parameter is false. It is
                    // done only in this non-CRC branch.
                    if (Telvanor.Configuration.Configuration.Instance.GetBoolParameter(StringTable.Get(1571059918), true) && !SyncDescriptors()) {
                        EndProcessWithError(Localization.LocString.KeyToString(StringTable.Get(1571059922)));
                        return;
                    }
                }
                Core.ITunnelInfo tunnelInfo = deviceInfo as Core.ITunnelInfo;
                if (tunnelInfo != null) {
                    // Applies only to tunnel devices that have a linked node, when an adapter
                    // exists and is not itself the current node. Index 1 of the device address
                    // takes the linked node's number, and the transceiver is then reset.
                    if (tunnelInfo.GetLinkedNode() != System.Guid.Empty && adapterNode != null) {
                        if (adapterNode.Guid != currNode.Guid) {
                            Core.tree.CustomTreeNode tn = dc.GetNode(this, tunnelInfo.GetLinkedNode());
                            if (tn != null) {
                                if (!adapter.UpdateAddressByIndex(deviceInfo.Addres, 1, tn.Info.Number)) {
                                    EndProcessWithError(String.Format(
                                        Localization.LocString.KeyToString(StringTable.Get(1571059896)), currNode.Text));
                                    return;
                                }
                                if (!ResetTransiver(deviceInfo.Addres, currNode)) {
                                    EndProcessWithError(String.Format(
                                        Localization.LocString.KeyToString(StringTable.Get(1571051347)), currNode.Text));
                                    return;
                                }
                            }
                        }
                    }
                }
                // After the ks itself is programmed, these are marked programmed: partitions and
                // partition groups that have children, users with a password, and every relay
                // group. If encryption changed, all segment devices lose their programmed flag.
                if (ksNode.Guid == currNode.Guid) {
                    foreach (Core.tree.LonPartitionTreeNode partition in dc.GetLonPartitions(segmentNode))
                        if (partition.GetChildEntities().Count > 0)
                            ApplicationManager.Instance.Programmed(partition);
                    foreach (Core.tree.LonPartitionGroupTreeNode pg in dc.GetPartitionGroupsBySegment(ksNode.SegmentGuid))
                        if (pg.GetChildEntities().Count > 0)
                            ApplicationManager.Instance.Programmed(pg);
                    foreach (Core.tree.HWUserTreeNode user in dc.GetUsers(this, segmentNode.Guid))
                        if (user.UserInfo.Password != null)
                            ApplicationManager.Instance.Programmed(user);
                    foreach (Core.tree.OutputGroupTreeNode og in dc.GetRelayGroups(this, segmentNode.Guid))
                        ApplicationManager.Instance.Programmed(og);
                    if (cryptoChanged) {
                        foreach (Core.tree.CustomTreeNode ksNodeRef in dc.GetDevices(this, segmentNode.Guid)) {
                            ksNodeRef.DropProgrammed();
                        }
                    }
                    dc.WasProgrammedKsg(this, ksNode.Guid);
                }
                // The flag tells the device whether its address was changed in this pass.
                if (!SendProgrammCompleted(deviceInfo, newDeviceAddres != null)) {
                    log.Error(StringTable.Get(1571059870), currNode.Text);
                    EndProcessWithError(Localization.LocString.KeyToString(StringTable.Get(1571059735)));
                    return;
                }
                // Runs after completion is sent. The reset or wink is then the last device
                // operation before the node is renamed.
                if (!ResetVirtualPartitions(deviceInfo)) {
                    log.Error(StringTable.Get(1571061757), currNode.Text);
                    EndProcessWithError(Localization.LocString.KeyToString(StringTable.Get(1571061656)));
                    return;
                }
                ChangeGlobalProcess(98, Localization.LocString.KeyToString(StringTable.Get(1571061630)));
                if (!ResetOrWink()) {
                    log.Error(StringTable.Get(1571061572), currNode.Text);
                    EndProcessWithError(Localization.LocString.KeyToString(StringTable.Get(1571058797)));
                    return;
                }
                // Renames with the node's own info name, then sets result to true. Any earlier
                // return leaves result unchanged.
                currNode.RenameNode(currNode.Info.Name, false);
                result = true;
                EndProcess(String.Format(Localization.LocString.KeyToString(StringTable.Get(1571061529)), currNode.Text));
            } catch (BaseAdapter.Exceptions.ChangeEncryptionException ex) {
                log.Error(ex.Message);
                EndProcessWithError(Localization.LocString.KeyToString(StringTable.Get(1571061503)));
            } catch (System.Threading.ThreadAbortException) {
                log.Error(StringTable.Get(1571061445));
            } catch (Exceptions.StopConfigThreadException) {
                log.Error(StringTable.Get(1571061445));
            } catch (Exceptions.IncorrectUserException ex) {
                log.Error(ex.Message);
                EndProcessWithError(ex.Message);
            } catch (Exception ex) {
                log.Error(StringTable.Get(1571061358), ex);
                EndProcessWithError(Localization.LocString.KeyToString(StringTable.Get(1571061503)));
            } finally {
                // Runs on success, failure and abort. The adapter gets the system crypto key and
                // the segment number in place of 255, and is marked programmed again.
                if (netInterfaceChanged) {
                    adapterInfo.Addres.SetCryptoKey(systemInfo.CryptoKey);
                    SetNetInterfaceAddres(adapterInfo.Addres, segmentInfo.Number);
                    ApplicationManager.Instance.Programmed(adapterNode);
                }
            }
        }
        /// <summary>
        /// Writes the ks maps through ProcessCrc and returns false after reporting any failure
        /// itself. The last argument is true only when the ks is the current node. The 11/0 and
        /// 11/1 commands bracket the write in the same way as for devices.
        /// </summary>
        private bool ProgramKsDataMaps(System.Collections.Generic.List<Core.Programmers.DataMap> maps) {
            ChangeGlobalProcess(80, Localization.LocString.KeyToString(StringTable.Get(1571060133)));
            try {
                if (maps.Count > 0 && NeedsProgrammingMode(ksInfo) && adapter.SetCommand(ksInfo.Addres, 11, new byte[] {0}, 1) == null) {
                    EndProcessWithError(
                        String.Format(Localization.LocString.KeyToString(StringTable.Get(1571060108)), ksNode.Text));
                    return false;
                }
                ChangeGlobalProcess(80, Localization.LocString.KeyToString(StringTable.Get(1571060133)));
                if (!ProcessCrc(ksNode, ksInfo.Programmer as Core.Programmers.ICheckCRC, maps,
                        ksNode.Guid == currNode.Guid)) {
                    EndProcessWithError(
                        String.Format(Localization.LocString.KeyToString(StringTable.Get(1571060108)), ksNode.Text));
                    return false;
                }
            } finally {
                if (maps.Count > 0 && NeedsProgrammingMode(ksInfo))
                    adapter.SetCommand(ksInfo.Addres, 11, new byte[] {1}, 1);
            }
            return true;
        }
        /// <summary>
        /// True only when an adapter exists and it is the current node. Callers then pass a null
        /// address to the adapter instead of the device's.
        /// </summary>
        private bool IsAdapterCurrent() {
            return adapterNode != null && adapterNode.Guid == currNode.Guid;
        }
        /// <summary>
        /// Decides by Type and SubType whether the 11/0 and 11/1 commands wrap a write. For
        /// example, Type 22 with SubType 1 gives true, and Type 24 with SubType 3 gives true only
        /// while the adapter is the current node. Unlisted types give false.
        /// </summary>
        private bool NeedsProgrammingMode(Core.DeviceCustomInfo device) {
            switch (device.Type) {
                default:
                    return false;
                case 22:
                    return device.SubType == 0 ||
                           device.SubType == 1;
                case 23:
                    return device.SubType == 2 ||
                           device.SubType == 3;
                case 24:
                    return ((device.SubType == 3 && IsAdapterCurrent()) ||
                            device.SubType == 4);
                case 27:
                    return device.SubType == 0;
            }
        }
        private bool ResetVirtualPartitions(Core.DeviceCustomInfo device) {
            // Skipped whenever either address changes in this pass.
            if (newDeviceAddres != null || newKsAddres != null)
                return true;
            bool programmed = false;
            System.Collections.Generic.List<Core.tree.CustomTreeNode> lonPartitions = dc.GetLonPartitions(segmentNode);
            // Only container partitions are scanned. Their children that are partitions for this
            // device number and not yet programmed get marked programmed.
            foreach (Core.tree.LonPartitionTreeNode lonPartition in lonPartitions) {
                if (lonPartition.PartitionInfo.PartitionType != Core.PartitionTypes.PartitionContainer)
                    continue;
                foreach (Guid childEntityGuid in lonPartition.GetChildEntities()) {
                    Core.tree.StreletcPartitionTreeNode node =
                        dc.GetNode(this, childEntityGuid) as Core.tree.StreletcPartitionTreeNode;
                    if (node != null && device.Number == node.PartitionInfo.DeviceNumber &&
                        (node.State & Core.tree.TreeNodeState.WasProgrammed) != Core.tree.TreeNodeState.WasProgrammed) {
                        ApplicationManager.Instance.Programmed(node);
                        programmed = true;
                    }
                }
            }
            // Makes up to 4 attempts. Each one reads ROM and, if data comes back, sends command 47
            // with 8, returning true on a reply. A random 500–1500 ms pause follows each failed
            // attempt, and false is returned after the fourth.
            if (programmed) {
                for (int i = 0; i < 4; i++) {
                    var ffMessage = adapter.ReadFfROM(deviceInfo.Addres, 2, 0);
                    if (ffMessage != null && ffMessage.Data != null) {
                        if (
                            adapter.SetCommand(device.Addres, 47, new byte[] { 8 },
                                1) != null)
                            return true;
                    }
                    System.Threading.Thread.Sleep(rnd.Next(500, 1500));
                }
                return false;
            }
            return true;
        }
        private bool ResetOrWink() {
            // Type 26 with SubType 2 or 3 gets neither a reset nor a wink when it is not the ks.
            bool isOldKsb = (deviceInfo.Type == 26 &&
                             (deviceInfo.SubType == 2 ||
                              deviceInfo.SubType == 3));
            bool currNodeIsSystem = ksNode.Guid == currNode.Guid;
            if (currNodeIsSystem) {
                // The ks is reset when any address changed or it is flagged for reset. The flag is
                // cleared only after a successful reset, and the result is whether the ks comes
                // back online.
                if (newKsAddres != null || newDeviceAddres != null || ksInfo.IsNeedReset == true) {
                    ChangeCurrentDescription(String.Format(Localization.LocString.KeyToString(StringTable.Get(1571061253)),
                        ksNode.Text));
                    if (!adapter.Reset(ksInfo.Addres))
                        return false;
                    ksInfo.IsNeedReset = false;
                    return IsOnline(ksInfo.Addres);
                }
            }
            // Without a reset, the ks is only winked and the call counts as a success.
            if (currNodeIsSystem) {
                adapter.Wink(ksInfo.Addres);
                return true;
            }
            if (isOldKsb)
                return true;
            // A separate device is reset only for a new address of its own or its reset flag.
            // Otherwise it is winked.
            if (newDeviceAddres != null || deviceInfo.IsNeedReset == true) {
                ChangeCurrentDescription(
                    String.Format(Localization.LocString.KeyToString(StringTable.Get(1571061253)), currNode.Text));
                if (!adapter.Reset(deviceInfo.Addres))
                    return false;
                deviceInfo.IsNeedReset = false;
                return IsOnline(deviceInfo);
            }
            adapter.Wink(deviceInfo.Addres);
            return true;
        }
        /// <summary>
        /// Runs only for the ks node and always returns true once the segment programmer is an
        /// AbstractSegmentProg. It writes descriptor groups in a fixed order: devices, partitions,
        /// partition groups, relay groups, users, user groups. Progress advances by 15 each step.
        /// </summary>
        private bool SyncDescriptors() {
            if (ksNode.Guid != currNode.Guid)
                return true;
            isWriteMode = true;
            readGuids.Clear();
            Core.Programmers.AbstractSegmentProg abstractSegmentProg = segmentInfo.Programmer as Core.Programmers.AbstractSegmentProg;
            if (abstractSegmentProg == null) {
                log.Error(Localization.LocString.KeyToString(StringTable.Get(1571061227)), true);
                return false;
            }
            ChangeGlobalProcess(15, Localization.LocString.KeyToString(StringTable.Get(1571061194)));
            System.Collections.Generic.Dictionary<Core.tree.CustomTreeNode, Core.Programmers.DataMap> dict =
                abstractSegmentProg.GetDevicesDescriptors(segmentNode, ksNode);
            ProcessDescriptors(abstractSegmentProg, dict);
            ChangeGlobalProcess(30, Localization.LocString.KeyToString(StringTable.Get(1571061201)));
            dict = abstractSegmentProg.GetPartitionsDescriptors(segmentNode, ksNode);
            ProcessDescriptors(abstractSegmentProg, dict);
            ChangeGlobalProcess(45, Localization.LocString.KeyToString(StringTable.Get(1571061176)));
            dict = abstractSegmentProg.GetPartitionGroupsDescriptors(segmentNode, ksNode);
            ProcessDescriptors(abstractSegmentProg, dict);
            ChangeGlobalProcess(60, Localization.LocString.KeyToString(StringTable.Get(1571061151)));
            dict = abstractSegmentProg.GetRelayGroupsDescriptors(segmentNode, ksNode);
            ProcessDescriptors(abstractSegmentProg, dict);
            ChangeGlobalProcess(75, Localization.LocString.KeyToString(StringTable.Get(1571061094)));
            dict = abstractSegmentProg.GetUsersDescriptors(segmentNode, ksNode);
            ProcessDescriptors(abstractSegmentProg, dict);
            ChangeGlobalProcess(90, Localization.LocString.KeyToString(StringTable.Get(1571061069)));
            dict = abstractSegmentProg.GetUserGroupsDescriptors(segmentNode, ksNode);
            ProcessDescriptors(abstractSegmentProg, dict);
            return true;
        }
        /// <summary>
        /// In write mode the descriptors are copied into a new dictionary, converted to arrays and
        /// written to the ks. The other branch reads them from the ks, converts them to strings and
        /// records each node's Guid.
        /// </summary>
        private void ProcessDescriptors(Core.Programmers.AbstractSegmentProg segmentProg, System.Collections.Generic.Dictionary<Core.tree.CustomTreeNode, Core.Programmers.DataMap> descriptors) {
            if (isWriteMode) {
                System.Collections.Generic.Dictionary<Core.tree.CustomTreeNode, Core.Programmers.DataMap> newDict = new System.Collections.Generic.Dictionary<Core.tree.CustomTreeNode, Core.Programmers.DataMap>();
                foreach (System.Collections.Generic.KeyValuePair<Core.tree.CustomTreeNode, Core.Programmers.DataMap> p in descriptors) {
                    newDict.Add(p.Key, p.Value);
                }
                segmentProg.ProcessDevicesDescriptorsToArray(newDict);
                WriteDataMaps(ksInfo, newDict);
            } else {
                ReadDataMaps(ksInfo, descriptors);
                segmentProg.ProcessDevicesDescriptorsToString(descriptors);
                foreach (System.Collections.Generic.KeyValuePair<Core.tree.CustomTreeNode, Core.Programmers.DataMap> dataMap in descriptors)
                    readGuids.Add(dataMap.Key.Guid);
            }
        }
    }
}
