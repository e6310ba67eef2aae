/*
 * Reads a segment's live configuration back from its hardware into the device tree and rebuilds
 * the tree to match. The constructor finds or creates the segment controller node. It also decides
 * whether the network interface address must be reassigned, by comparing the adapter node's
 * address with the one the adapter reports. ThreadProc then marks every device subtree with a
 * visitor and reads the controller until its programmer reports no more data. Next it resolves
 * each device's logical address and reads its maps, then makes a second pass over most devices.
 * After that it fixes the model, synchronizes descriptors, deletes nodes still flagged NeedToSync
 * and sets crypto keys and checksums. Shared state ties the steps together: GetVersion records a
 * FoundKsgException for the error text, SetKey() raises keyAssignFailed, and notReplayNodes
 * decides between full and partial success. The adapter address is restored in a finally block on
 * every exit from the inner work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Core;
using Core.Common;
using Core.DeviceTypes;
using Core.Programmers;
using Core.tree;
using Core.ConfigCreation;
using Core.tree.Utils;
using Engine.Exceptions;
using Engine.Utils;
using Engine.Utils.TextGenerators;

namespace Engine
{
    /// <summary>
    /// Configuration reader for one segment, run through ThreadProc. The base constructor receives
    /// the segment node, the adapter and the progress callback, and null for its other two
    /// arguments.
    /// </summary>
    public class SegmentConfigSynchronizer : BaseConfigReader
    {
        /// <summary>
        /// Info of the segment controller node, resolved once in the constructor. Its Programmer
        /// reads the controller's own maps, and its address receives the crypto key before the
        /// segment programmer is requested.
        /// </summary>
        private readonly DeviceCustomInfo ksInfo;
        /// <summary>
        /// Stays true unless the adapter node's stored address equals the adapter's reported
        /// address in domain, segment and node parts. While true, ThreadProc calls
        /// SetNetInterfaceAddres(255) before talking to the controller and ends with an error if
        /// that fails.
        /// </summary>
        private bool isNeedSetNetInterfaceAddress;
        /// <summary>
        /// Holds the FoundKsgException caught by the most recent GetVersion call, or null.
        /// ThreadProc reads it when no segment programmer is returned, to choose between the
        /// keyMayBeKSG and keyErrorAccessCCDPP messages.
        /// </summary>
        private FoundKsgException ksgException;
        /// <summary>
        /// Set by SetKey() after a device fails to program; that method has already called
        /// EndProcessWithError. ThreadProc then returns without reporting success.
        /// </summary>
        private bool keyAssignFailed;

        /// <summary>
        /// itIsImport is not read anywhere in this body. adapterNode may be null, in which case the
        /// address comparison is skipped and reassignment stays required.
        /// </summary>
        public SegmentConfigSynchronizer(CustomTreeNode node, IAdapter adapter, CustomTreeNode adapterNode,
                                         ChangeProgress changeProgress, bool itIsImport)
            : base(null, node, adapter, changeProgress, null)
        {
            log.Info("Запущен процесс синхронизации сегмента {0}", node.Text);

            // Both casts use as, so a node that is not a SegmentTreeNode leaves segmentNode null
            // and the Guid access on the next lookup throws.
            segmentNode = node as SegmentTreeNode;
            segmentInfo = node.Info as Segment;

            // systemInfo supplies IsCryptoEnable and CryptoKey for every address built later in
            // this class.
            systemInfo = ((node.System as CustomTreeNode).Info as global::Core.DeviceTypes.System);

            // The controller is looked up by the segment's Guid. When dc has none, a child named
            // "КС" is added and dc assigns its address, so a controller node exists before ksInfo
            // is taken from it.
            ksNode = dc.GetSegmentControllerNode(this, segmentNode.Guid);
            if (ksNode == null)
            {
                ksNode = segmentNode.AddNode(string.Empty, "КС") as DeviceTreeNode;
                dc.SetAddres((ksNode.Info as DeviceCustomInfo));
            }

            ksInfo = (ksNode.Info as DeviceCustomInfo);

            isNeedSetNetInterfaceAddress = true;
            if (adapterNode != null)
            {
                // The adapter's own view of its address, compared part by part with what the tree
                // stores for the adapter node.
                var replayerAddress = adapter.GetAddress();

                adapterInfo = adapterNode.Info as DeviceCustomInfo;
                var currentAdapter = adapterInfo.Addres;

                // Only an exact match on all three parts clears the flag. For example, a reported
                // 1/2/3 against a stored 1/2/4 keeps reassignment on.
                if (replayerAddress.ShortDomenAddres == currentAdapter.ShortDomenAddres &&
                    replayerAddress.SegmentAddres == currentAdapter.SegmentAddres &&
                    replayerAddress.NodeAddres == currentAdapter.NodeAddres)
                {
                    isNeedSetNetInterfaceAddress = false;
                }
            }
        }

        /// <summary>
        /// Wraps the base call so that a FoundKsgException becomes a null result plus a stored
        /// exception instead of propagating. The field is cleared first, so it only ever reflects
        /// the latest call.
        /// </summary>
        protected override string GetVersion(DeviceCustomInfo info)
        {
            try
            {
                ksgException = null;
                return base.GetVersion(info);
            }
            catch (FoundKsgException ex)
            {
                ksgException = ex;
            }

            return null;
        }

        #region Overrides of BaseConfigReader

        /// <summary>
        /// Runs the whole synchronization on a worker thread and reports through
        /// ChangeGlobalProcess, EndProcess and EndProcessWithError. Abort and stop exceptions are
        /// only logged. Any other exception is logged and reported as keyErrorSynchSeg.
        /// </summary>
        public override void ThreadProc()
        {

            try
            {
                log.Info("Получение настроек");

                // One visitor instance is used twice. It is applied with true to every node of
                // every device subtree here, and later with false to the subtrees of devices that
                // could not be reached.
                var visitor = new SetNeedToSynchVisitor();

                // Children without Info are skipped, both here and in the deletion pass near the
                // end.
                foreach (CustomTreeNode deviceNode in segmentNode.Nodes)
                {
                    if (deviceNode.Info == null)
                    {
                        continue;
                    }

                    var deviceNodeInspector = new TreeInspector(deviceNode);
                    while (deviceNodeInspector.GetNext())
                    {
                        deviceNodeInspector.Current.AcceptVisitor(true, visitor);
                    }
                }

                ChangeGlobalProcess(10, Localization.LocString.KeyToString("keyConnCCDPP"));
                if (isNeedSetNetInterfaceAddress)
                {
                    // Failure to assign the interface address ends the run here, before any other
                    // step, with keyErrorAssigAddres.
                    if (!SetNetInterfaceAddres(255))
                    {
                        EndProcessWithError(Localization.LocString.KeyToString("keyErrorAssigAddres"));
                        return;
                    }
                }

                // The controller address receives the crypto key before GetProgrammer, so an
                // encrypted system is contacted with the key already in place.
                SetKey(ksInfo);
                segmentInfo.Programmer = GetProgrammer(segmentInfo, ksInfo);
                if (segmentInfo.Programmer == null)
                {
                    // A stored FoundKsgException produces keyMayBeKSG, filled with the decorated
                    // controller owner and the exception's descriptor name. Otherwise the generic
                    // keyErrorAccessCCDPP text is used.
                    string strongMayBeKsg = ksgException != null ?
                        string.Format(Localization.LocString.KeyToString("keyMayBeKSG"), TextDecorator.Run(ksInfo.Owner),ksgException.descr.Name)
                        : Localization.LocString.KeyToString("keyErrorAccessCCDPP");
                    log.Error("Ошибка синхронизации. Программистор не доступен, {0}", false, ksInfo.Addres);
                    // The early return bypasses the inner finally, so the adapter address is
                    // restored explicitly here before ending.
                    if (adapterInfo != null)
                    {
                        SetNetInterfaceAddres(adapterInfo.Addres, segmentInfo.Number);
                    }
                    EndProcessWithError(strongMayBeKsg);
                    return;
                }


                // Inner try. Its finally restores the adapter address after success, after the
                // early returns below and after exceptions alike.
                try
                {

                    #region Получение настроек узлов

                    log.Info("Получение конфигурации сегмента");
                    ChangeGlobalProcess(20, Localization.LocString.KeyToString("keyGetCSegConfig"));

                    List<DataMap> maps;
                    // Reads the controller in rounds: take the maps for the current round, read
                    // them, and repeat while ReadConfig returns true. A failed read throws a plain
                    // Exception, which reaches the outer handler and ends with keyErrorSynchSeg.
                    do //настройки ККД СПП
                    {
                        maps = ksInfo.Programmer.GetReadDataMaps(ksNode, false);
                        if (!ReadDataMaps(ksInfo, maps))
                        {
                            throw new Exception();
                        }

                    } while (ksInfo.Programmer.ReadConfig(ksNode));

                    ChangeGlobalProcess(40, Localization.LocString.KeyToString("keySynch CSeg"));

                    // A failed segment synchronization takes the same exception path as a failed
                    // controller read.
                    if (!(segmentInfo.Programmer as AbstractSegmentProg).SynchronizeSegment(ksNode, false))
                    {
                        throw new ApplicationException();
                    }

                    #endregion

                    //Получение данных узлов

                    #region Получение настроек
                    {
                        // Collects every LonDevice child whose Number is not 1, added before its
                        // address or programmer is resolved. The second pass at progress 80
                        // filters them again by NID and Programmer.
                        List<DeviceTreeNode> nodes = new List<DeviceTreeNode>();

                        ChangeGlobalProcess(60, Localization.LocString.KeyToString("keySearchDev"));
                        // Only DeviceTreeNode children with LonDevice info are processed; others
                        // are ignored by both passes.
                        foreach (CustomTreeNode node in segmentNode.Nodes)
                        {
                            if (node is DeviceTreeNode)
                            {
                                LonDevice lonInfo = node.Info as LonDevice;
                                if (lonInfo == null)
                                {
                                    continue;
                                }

                                if (lonInfo.Number != 1)
                                {
                                    nodes.Add(node as DeviceTreeNode);
                                }

                                // Devices implementing IMultipleAddress get each of their
                                // addresses resolved separately; all other devices take the
                                // single-address branch.
                                IMultipleAddress multi = lonInfo as IMultipleAddress;
                                if (multi != null)
                                {
                                    ChangeGlobalProcess(60, string.Format(Localization.LocString.KeyToString("keyReadDevConfig"), node.Text));
                                    for (int i = 0; i < multi.GetCount(); i++)
                                    {
                                        #region Для КСЧИ

                                        // The stored NID string is captured before the address is
                                        // replaced by a fresh one from nf. It is the only record
                                        // of which logical address the tree had before this run.
                                        string oldNID = Arrays.ArrayToString(multi.GetAddres(i).GetNID());

                                        multi.SetAddreses(i, nf.CreateAddres(lonInfo));
                                        if (systemInfo.IsCryptoEnable)
                                        {
                                            multi.GetAddres(i).SetCryptoKey(systemInfo.CryptoKey);
                                        }

                                        // The programmer is obtained only at index 0. If it is
                                        // missing, Number 1 aborts the whole read with
                                        // ApplicationException. Any other device logs an error,
                                        // and continue moves to the next index of this for loop,
                                        // not to the next device. Later indexes still query
                                        // GetNid, and the null Programmer is caught by the check
                                        // after the branch.
                                        if (i == 0)
                                        {
                                            SetKey(lonInfo);
                                            lonInfo.Programmer = GetProgrammer(lonInfo, false);
                                            if (lonInfo.Programmer == null)
                                            {
                                                if (lonInfo.Number == 1)
                                                {
                                                    //при чтении конфигурации КСГ ошибки потак ведут к невозможности чтения системы
                                                    throw new ApplicationException();
                                                }
                                                log.Error(Localization.LocString.KeyToString("Ошибка синхронизации КСЧИ {0}. Программистор не доступен, {1}"), true, node.Text, lonInfo.Addres);
                                                continue;
                                            }
                                        }

                                        #endregion

                                        // A null result leaves this index with the fresh address
                                        // and no NID. The 500 ms pause precedes the next index.
                                        IAddres nodeAddress = GetNid(node, multi.GetAddres(i));
                                        if (nodeAddress == null)
                                        {
                                            log.Error(Localization.LocString.KeyToString("Ошибка получения логического адреса для {0}"), true, node.Text);
                                            Thread.Sleep(500);
                                        }
                                        else
                                        {
                                            // If the tree held a NID and the device now reports a
                                            // different one, NID and PID are cleared, and dc is
                                            // asked which node owns the old NID so the log can
                                            // name it. For example, a stored NID A against a
                                            // reported B leaves both values null and names the
                                            // node indexed under A. An empty old NID, or a
                                            // matching one, adopts the reported values.
                                            if (oldNID != string.Empty && oldNID != Arrays.ArrayToString(nodeAddress.GetNID()))
                                            {
                                                multi.GetAddres(i).SetNID(null);
                                                multi.GetAddres(i).SetPID(null);
                                                CustomTreeNode conflict = dc.GetNode(this, oldNID);
                                                if (conflict != null)
                                                {
                                                    log.Error(Localization.LocString.KeyToString("Ошибка синхронизации. Переназначенного логический адрес \"{0}\" {1}, конфликтует c {2}"),
                                                              true, oldNID, node.Text, conflict.Text);
                                                }
                                                else
                                                {
                                                    log.Error(string.Format("Ошибка синхронизации. Результирующий адрес \"{0}\" {1}, отсутствует в индексе {2}", oldNID, ((TreeNode)node).Text, Arrays.ArrayToString(nodeAddress.GetNID())), true);
                                                }
                                            }
                                            else
                                            {
                                                multi.GetAddres(i).SetNID(nodeAddress.GetNID());
                                                multi.GetAddres(i).SetPID(nodeAddress.GetPID());
                                                // IsNeedSetAddress is cleared only when the reported
                                                // address is adopted.
                                                lonInfo.IsNeedSetAddress = false;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    ChangeGlobalProcess(60, string.Format(Localization.LocString.KeyToString("keyReadDevConfig"), node.Text));

                                    #region Для КСГ

                                    // The same capture-then-replace as in the multiple-address
                                    // branch, applied to the single Addres.
                                    string oldNID = Arrays.ArrayToString(lonInfo.Addres.GetNID());
                                    lonInfo.Addres = nf.CreateAddres(lonInfo);
                                    if (systemInfo.IsCryptoEnable)
                                    {
                                        lonInfo.Addres.SetCryptoKey(systemInfo.CryptoKey);
                                    }

                                    // Network adapters, and devices of type 24 subtype 3, are
                                    // checked against the active adapter before any connection
                                    // attempt.
                                    if (lonInfo is NetworkAdapter || (lonInfo.Type == 24 && lonInfo.SubType == 3))
                                    {
                                        var replayerAddress = adapter.GetAddress();

                                        var currentAdapter = lonInfo.Addres;
                                        var selectedNetworkAdapter = adapter.GetAdapterNid();
                                        // The node is the active interface when its address equals
                                        // the adapter's reported address or when its old NID
                                        // equals the adapter's NID. The segment then records this
                                        // node's Guid and the interface name, and the address
                                        // takes the adapter's NID and PID. The programmer comes
                                        // straight from DevFactory, and continue skips the map
                                        // read here. If the Number is not 1, the node is still
                                        // read in the second pass, where it is the one node read
                                        // with the adapter flag set.
                                        if ((replayerAddress.ShortDomenAddres == currentAdapter.ShortDomenAddres &&
                                             replayerAddress.SegmentAddres == currentAdapter.SegmentAddres &&
                                             replayerAddress.NodeAddres == currentAdapter.NodeAddres) ||
                                            Arrays.ArrayToString(selectedNetworkAdapter.GetNID()) == oldNID)
                                        {
                                            // значит синхронизируем сеть используя программист ККД СПП
                                            segmentInfo.SetAdapterNode(node.Guid);
                                            segmentInfo.SetLonInterfaceName(adapter.GetInterfaceName());
                                            lonInfo.Addres.SetNID(selectedNetworkAdapter.GetNID());
                                            lonInfo.Addres.SetPID(selectedNetworkAdapter.GetPID());
                                            lonInfo.IsNeedSetAddress = false;

                                            // The adapter's NID is registered for this node only
                                            // when dc does not yet index the old NID.
                                            if (dc.IsContainsNid(this, oldNID) == false)
                                            {
                                                dc.SetNid(this, Arrays.ArrayToString(selectedNetworkAdapter.GetNID()), node);
                                            }

                                            lonInfo.Programmer = DevFactory.Instance.GetProgrammer(lonInfo);
                                            ApplicationManager.Instance.Programmed(node);
                                            continue;
                                        }
                                    }


                                    // Ordinary devices: key the address, then ask for a programmer
                                    // without the flag used for the controller.
                                    SetKey(lonInfo);
                                    lonInfo.Programmer = GetProgrammer(lonInfo, false);
                                    // An unreachable device is recorded in notReplayNodes and
                                    // still receives a factory programmer. Its subtree is visited
                                    // with false instead of the true from the first pass, and
                                    // continue skips its address and map reading.
                                    if (lonInfo.Programmer == null)
                                    {
                                        log.Error("Ошибка синхронизации КСГ {0}. Программистор не доступен, {1}", false, node.Text, lonInfo.Addres);
                                        AddNotReplayNode(node);
                                        lonInfo.Programmer = DevFactory.Instance.GetProgrammer(lonInfo);
                                        var inspectorKsg = new TreeInspector(node);
                                        while (inspectorKsg.GetNext())
                                        {
                                            inspectorKsg.Current.AcceptVisitor(false, visitor);
                                        }
                                        continue;
                                    }

                                    // The logical address reported for this device; null sends it
                                    // to notReplayNodes after a 500 ms pause.
                                    IAddres nodeAddress = GetNid(node, lonInfo.Addres);

                                    if (nodeAddress == null)
                                    {
                                        log.Error("Ошибка получения логического адреса для {0}", false, node.Text);
                                        AddNotReplayNode(node);
                                        Thread.Sleep(500);
                                        continue;
                                    }

                                    // Same conflict rule as for multiple addresses, but the device
                                    // then skips map reading. Its NID stays null, so the second
                                    // pass skips its reads as well.
                                    if (oldNID != string.Empty && oldNID != Arrays.ArrayToString(nodeAddress.GetNID()))
                                    {
                                        lonInfo.Addres.SetNID(null);
                                        lonInfo.Addres.SetPID(null);
                                        CustomTreeNode conflict = dc.GetNode(this, oldNID);
                                        if (conflict != null)
                                        {
                                            log.Error(Localization.LocString.KeyToString("Ошибка синхронизации. Переназначенного логический адрес \"{0}\" {1}, конфликтует c {2}"),
                                                      true, oldNID, node.Text, conflict.Text);
                                        }
                                        else
                                        {
                                            log.Error(string.Format("Ошибка синхронизации. Результирующий адрес \"{0}\" {1}, отсутствует в индексе {2}", oldNID, ((TreeNode)node).Text, Arrays.ArrayToString(nodeAddress.GetNID())), true);
                                        }
                                        continue;
                                    }
                                    lonInfo.Addres.SetNID(nodeAddress.GetNID());
                                    lonInfo.Addres.SetPID(nodeAddress.GetPID());
                                    lonInfo.IsNeedSetAddress = false;

                                    #endregion
                                }

                                // Reached with a null Programmer only from the multiple-address
                                // branch when index 0 failed; such devices are recorded as not
                                // reached.
                                if (lonInfo.Programmer == null)
                                {
                                    AddNotReplayNode(node);
                                    continue;
                                }

                                // Reads the device's maps and copies each map into lonInfo through
                                // MapToObj. A failed read records the node as not reached and
                                // copies nothing.
                                maps = lonInfo.Programmer.GetReadDataMaps(node as DeviceTreeNode, true);
                                if (!ReadDataMaps(lonInfo, maps))
                                {
                                    AddNotReplayNode(node);
                                    continue;
                                }

                                foreach (DataMap map in maps)
                                {
                                    lonInfo.Programmer.MapToObj(lonInfo, map);
                                }
                            }

                        }

                        #region Получение настроек Неопознанных КСГ

                        {
                            // Second pass over the collected devices, which excludes Number 1.
                            ChangeGlobalProcess(80, Localization.LocString.KeyToString("keyGetUnkDev"));

                            foreach (DeviceTreeNode deviceNode in nodes)
                            {
                                DeviceCustomInfo info = (deviceNode.GetDeviceInfo());
                                // Devices without a resolved NID or without a programmer skip
                                // reading entirely, but SynchronizeConfig still runs for them
                                // afterwards.
                                if (info.Addres.GetNID() != null && info.Programmer != null)
                                {
                                    // Same round-based reading as for the controller. An empty map
                                    // list skips the read but still asks ReadConfig for another
                                    // round. A failed read breaks out of the loop and does not
                                    // fail the run.
                                    do
                                    {
                                        maps = info.Programmer.GetReadDataMaps(deviceNode, false);
                                        if (maps.Count != 0)
                                        {
                                            ChangeGlobalProcess(80, string.Format(Localization.LocString.KeyToString("keyReadDevConfig"), deviceNode.Text));
                                            // The extra argument is true only for the node
                                            // recorded earlier as the segment's adapter node.
                                            if (!ReadDataMaps(info, maps, segmentInfo.GetAdapterNode() == deviceNode.Guid))
                                            {
                                                break;
                                            }
                                        }
                                    } while (info.Programmer.ReadConfig(deviceNode));
                                }

                                (segmentInfo.Programmer as AbstractSegmentProg).SynchronizeConfig(ksNode, deviceNode);
                            }
                        }

                        #endregion

                        #endregion

                        // достигли того что чтение прошло нормально

                        (segmentInfo.Programmer as AbstractSegmentProg).DeleteUnusedIDs();

                        // Fixes the parent model while a ConfigModeSingle holder is held;
                        // disposing the holder at the end of the using block releases it.
                        using (ConfigModeSingle.GetHolder())
                        {
                            dc.FixModel(segmentNode.ParentNode);
                        }                        
                        
                        // Descriptor synchronization runs under its own holder. On failure the run
                        // ends with keyErrorOptChangeDesc, and the finally still restores the
                        // adapter address.
                        using (ConfigModeSingle.GetHolder())
                        {
                            if (!SynchronizeDeviceDescriptors())
                            {
                                EndProcessWithError(Localization.LocString.KeyToString("keyErrorOptChangeDesc"));
                                return;
                            }
                        }
                        {
                            //проверка пустых устройств. Если их в конфигурации нет - нужно удалить
							
                            List<CustomTreeNode> nodeForDeleting = new List<CustomTreeNode>();
                            // Walks every device subtree. Nodes whose NeedToSync flag survived
                            // reading are collected for deletion, and each node is marked
                            // programmed unless it is a LonDevice whose Number is a key of
                            // notReplayNodes.
                            foreach (TreeNode child in segmentNode.Nodes)
                            {
                                CustomTreeNode customChild = child as CustomTreeNode;
                                if (customChild.Info == null)
                                {
                                    continue;
                                }
                                TreeInspector inspectorKsg = new TreeInspector(child as CustomTreeNode);
                                while (inspectorKsg.GetNext())
                                {
                                    if (inspectorKsg.Current.NeedToSync)
                                    {
                                        nodeForDeleting.Add(inspectorKsg.Current);
                                    }
                                    LonDevice lon = inspectorKsg.Current.Info as LonDevice;
                                    if (lon != null)
                                    {
                                        if (notReplayNodes.ContainsKey(lon.Number)==false)
                                        {
                                            ApplicationManager.Instance.Programmed(inspectorKsg.Current);
                                        }
                                    }
                                    else
                                    {
                                        ApplicationManager.Instance.Programmed(inspectorKsg.Current);
                                    }
                                }
                                
                            }
                            // Deletion happens after the walk, so segmentNode.Nodes is not changed
                            // while it is being enumerated.
                            if (nodeForDeleting.Count > 0)
                            {
                                foreach (var nodeGuid in nodeForDeleting)
                                {
                                    dc.DeleteNode(this, nodeGuid.Guid);
                                }
                            }
                        }

                        // Hardware users of the segment, as listed by dc, are all marked
                        // programmed.
                        foreach (HWUserTreeNode user in dc.GetUsers(this, segmentNode.Guid))
                        {
                            ApplicationManager.Instance.Programmed(user);
                        }
                        
                        // The controller is looked up again through dc rather than taken from
                        // ksNode. Its Guid is reported as read, and then it is marked programmed.
                        dc.WasReadedKsg(this, ((CustomTreeNode)dc.GetSegmentControllerNode(this, segmentNode.Guid)).Guid);
                        ApplicationManager.Instance.Programmed(dc.GetSegmentControllerNode(this, segmentNode.Guid));

                        // Keys and checksums are written last, under a holder. A failure there has
                        // already reported its own error, so the return skips the success message.
                        using (ConfigModeSingle.GetHolder())
                        {
                            SetKey();
                        }

                        if (keyAssignFailed)
                        {
                            return;
                        }
                    }

                }
                catch (FoundKsgException ex)
                {
                    // Reports the exception's own message, then rethrows. The outer handler then
                    // logs it and also reports keyErrorSynchSeg.
                    EndProcessWithError(ex.Message);
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Restores the adapter node's address for this segment number on every exit
                    // from the inner try, including the returns inside it.
                    if (adapterInfo != null)
                    {
                        SetNetInterfaceAddres(adapterInfo.Addres, segmentInfo.Number);
                    }
                }

                //успешное завершение процедуры
                if (notReplayNodes.Count == 0)
                {
                    // result becomes true only when every device was reached. The success text
                    // gets the segment number and, when a custom name is set, the name wrapped in
                    // angle brackets.
                    result = true;
                    EndProcess(string.Format(Localization.LocString.KeyToString("keySynchSegOk"), segmentNode.Info.Number,
                                             string.IsNullOrEmpty(segmentNode.CustomName)
                                                 ? string.Empty
                                                 : string.Format(" <{0}>", segmentNode.CustomName)));
                }
                else
                {

                    // Partial success lists each unreachable node's Text on its own line after the
                    // header. For example, two unreachable nodes give the header followed by two
                    // such entries.
                    string partExecutionString = string.Format(Localization.LocString.KeyToString("Конфигурация успешно загружена, но бортовые компьютеры устройств(-а) : \n"));

                   
                    StringBuilder desc = new StringBuilder(partExecutionString);
                    foreach (var nodeExceptKsg in notReplayNodes)
                    {
                        desc.Append(string.Format("{0}\n"+
                                                  "(не подключен или не доступен кабель КСПД)", nodeExceptKsg.Value.Text));
                    }
                    EndProcess(desc.ToString());

                    
                }
            }
            catch (ThreadAbortException)
            {
                // Abort and stop both end with a log entry only; no EndProcess or
                // EndProcessWithError is called here.
                log.Error("Процесс синхронизации Сегмента был прерван");
            }
            catch (StopConfigThreadException)
            {
                log.Error("Процесс синхронизации Сегмента был прерван");
            }
            catch (Exception ex)
            {
                // Any other failure, including rethrown ones from the inner handlers, is logged
                // with the exception and reported as keyErrorSynchSeg.
                log.Error("Ошибка синхронизации Сегмента", ex);
                EndProcessWithError(Localization.LocString.KeyToString("keyErrorSynchSeg"));
            }
        }

        #region Синхронизация контрольных сумм С2000
        
        //назначение ключа шифрования
        private void SetKey(DeviceCustomInfo deviceInfo)
        {
            // Does nothing unless encryption is enabled. A device with several addresses gets the
            // key on each of them; otherwise only its Addres is keyed.
            if (systemInfo.IsCryptoEnable == false)
            {
                return;
            }
            IMultipleAddress multipleAddress = deviceInfo as IMultipleAddress;
            if (multipleAddress != null)
            {
                for (int i = 0; i < multipleAddress.GetCount(); i++)
                {
                    multipleAddress.GetAddres(i).SetCryptoKey(systemInfo.CryptoKey);

                }
                return;
            }
            deviceInfo.Addres.SetCryptoKey(systemInfo.CryptoKey);
        }
        
        //назначение ключа шифрования
        private void SetKey()
        {
            // Writes keys and checksums after reading. It needs encryption enabled, a controller
            // node with DeviceCustomInfo, and a controller programmer that implements ICheckCRC;
            // otherwise it returns without changes.
            if (systemInfo.IsCryptoEnable == false)
            {
                return;
            }

            DeviceTreeNode controller = dc.GetSegmentControllerNode(this, segmentNode.Guid);
            if (controller == null)
            {
                return;
            }

            DeviceCustomInfo controllerInfo;

            controllerInfo = controller.Info as DeviceCustomInfo;

            if(controllerInfo==null)
            {
                return;
            }
            if (controllerInfo.Programmer is ICheckCRC)
            {
                // A checker is created for the controller and kept on its info; every later CRC
                // step goes through it.
                controllerInfo.CheckerCRC = (controllerInfo.Programmer as ICheckCRC).GetCheckerCRC(controllerInfo);

                // The write list starts with the controller's own maps; each loop iteration then
                // appends the maps for one device.
                List<DataMap> writeMaps = controllerInfo.Programmer.GetDataMaps();

                // Every device except the controller gets a fresh factory programmer and is
                // programmed. A failure ends the run with keyErrorSetKey and sets keyAssignFailed.
                // A null programmer returns at once, skipping the CRC steps, with the flag left
                // unset.
                foreach (CustomTreeNode deviceNode in dc.GetDevices(this, segmentNode.Guid))
                {
                    CustomTreeNode tree = deviceNode as CustomTreeNode;
                    try
                    {
                        // Nodes whose Info is not a LonDevice raise InvalidCastException here and
                        // are skipped by the empty handler.
                        LonDevice lon = (LonDevice)tree.Info;
                        if (controller.Guid != ((CustomTreeNode)deviceNode).Guid)
                        {
                            //получаем доступ к расширенному обмену
                            lon.Programmer = DevFactory.Instance.GetProgrammer(lon);
                            if (lon.Programmer == null)
                            {
                                return;
                            }
                            log.Info("Установка ключа шифрования для устройства");
                            if (lon.Programmer.Programm(deviceNode as DeviceTreeNode) == false)
                            {
                            string descr = string.Format(Localization.LocString.KeyToString("keyErrorSetKey"), ((TreeNode)tree).Text);
                                log.Error(descr);
                                this.EndProcessWithError(descr);
                                keyAssignFailed = true;
                            return;
                            }
                        }

                        // Runs for the controller too, since the Guid check only guards the
                        // programming step.
                        writeMaps.AddRange(controllerInfo.Programmer.GetDataMapsFor(lon));

                    }
                    catch (InvalidCastException)
                    {
                    }
                }
                // The checker first processes all collected write maps, then applies the current
                // CRC, before the main CRC map is read.
                controllerInfo.CheckerCRC.ProcessCRC(writeMaps);
                controllerInfo.CheckerCRC.ApplyCurrentCRC();

                List<DataMap> loadDataMaps = new List<DataMap>();
                loadDataMaps.Add(controllerInfo.CheckerCRC.GetMainCrcMap());

                // The result of this read is not checked; IsNeedReadCRC decides the next step.
                ReadDataMaps(controllerInfo, loadDataMaps);

                if (controllerInfo.CheckerCRC.IsNeedReadCRC())
                {
                    ChangeGlobalProcess(95, Localization.LocString.KeyToString("keyLoadCRC"));
                    loadDataMaps = controllerInfo.CheckerCRC.GetLoadDataMaps();
                    ReadDataMaps(controllerInfo, loadDataMaps);

                    // Only after the load maps are read is the controller's NeedToSynch bit
                    // cleared; the other state bits are kept.
                    controller.State &= ~TreeNodeState.NeedToSynch;
                }
            }
        }

        #endregion

        #region Методы для синхронизации и исправления дескрипторов

        /// <summary>
        /// Синхронизирует дескрипторы устройств, чтобы в случае прерывания, в дальнейшем можно было понять какой дескриптор какому устройству принадлежит.
        /// </summary>
        private bool SynchronizeDeviceDescriptors()
        {
            // Reads and converts descriptors in six groups: devices, partitions, partition groups,
            // relay groups, users and user groups. Progress moves from 15 to 90, and the first
            // failing group stops the sequence with false.
            Dictionary<CustomTreeNode, DataMap> descriptors;

            // The controller and the segment programmer are fetched again, so this method does not
            // depend on values set earlier in ThreadProc.
            DeviceTreeNode controller = dc.GetSegmentControllerNode(this, segmentNode.Guid);
            if (controller == null)
            {
                return false;
            }

            DeviceCustomInfo controllerInfo = controller.Info as DeviceCustomInfo;

            if (controllerInfo == null)
            {
                return false;
            }

            ChangeGlobalProcess(10, Localization.LocString.KeyToString("keySynchDescr"));

            //1. Получаем карты записи для дескрипторов из устройств
            segmentInfo.Programmer = GetProgrammer(segmentInfo, controllerInfo);
            if (segmentInfo.Programmer == null)
            {
                log.Error(Localization.LocString.KeyToString("keySynchErrorProg"), true);
                return false;
            }

            //начинаем преобразовывать конфигурацию для сравнения
            AbstractSegmentProg segmentProg = segmentInfo.Programmer as AbstractSegmentProg;
            if (segmentProg == null)
            {
                log.Error(Localization.LocString.KeyToString("keySynchErrorProg"), true);
                return false;
            }

            ChangeGlobalProcess(15, Localization.LocString.KeyToString("keyGetDescr"));
            descriptors = segmentProg.GetDevicesDescriptors(segmentNode, controller);
            if (!SynchronizeDeviceDescriptors(controllerInfo, segmentProg, descriptors))
            {
                return false;
            }
            ChangeGlobalProcess(30, Localization.LocString.KeyToString("keyGetDescr"));
            descriptors = segmentProg.GetPartitionsDescriptors(segmentNode, controller);
            if (!SynchronizeDeviceDescriptors(controllerInfo, segmentProg, descriptors))
            {
                return false;
            }
            ChangeGlobalProcess(45, Localization.LocString.KeyToString("keyGetDescr"));
            descriptors = segmentProg.GetPartitionGroupsDescriptors(segmentNode, controller);
            if (!SynchronizeDeviceDescriptors(controllerInfo, segmentProg, descriptors))
            {
                return false;
            }
            ChangeGlobalProcess(60, Localization.LocString.KeyToString("keyGetDescr"));
            descriptors = segmentProg.GetRelayGroupsDescriptors(segmentNode, controller);
            if (!SynchronizeDeviceDescriptors(controllerInfo, segmentProg, descriptors))
            {
                return false;
            }
            ChangeGlobalProcess(75, Localization.LocString.KeyToString("keyGetDescr"));
            descriptors = segmentProg.GetUsersDescriptors(segmentNode, controller);
            if (!SynchronizeDeviceDescriptors(controllerInfo, segmentProg, descriptors))
            {
                return false;
            }

            ChangeGlobalProcess(90, Localization.LocString.KeyToString("keyGetDescr"));
            descriptors = segmentProg.GetUserGroupsDescriptors(segmentNode, controller);
            return SynchronizeDeviceDescriptors(controllerInfo, segmentProg, descriptors);
        }

        /// <summary>
        /// The descriptor maps are read from the controller and then converted to strings even when
        /// the read failed. Only the read result is returned.
        /// </summary>
        private bool SynchronizeDeviceDescriptors(DeviceCustomInfo info, AbstractSegmentProg segmentProg,
                                                  Dictionary<CustomTreeNode, DataMap> descriptors)
        {
            bool result = false;

            result = ReadDataMaps(info, descriptors);
            segmentProg.ProcessDevicesDescriptorsToString(descriptors);

            return result;
        }

        #endregion

        #endregion
    }
}
