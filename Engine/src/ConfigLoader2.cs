/*
 * Writes configuration to the controller and devices of a segment through a communication adapter,
 * reporting progress through the base thread's process calls. ThreadProc takes the node guids
 * given to the second constructor and orders them by device number. It finds their segment
 * controller and adapter, asks the user through dialogs for any address lacking a NID and
 * synchronizes it, then resolves a programmer for the controller and each other selected device.
 * ThreadProc2 instead walks PairGuidses and asks SetData for each node's prepared parameters; it
 * synchronizes addresses, builds and writes data maps with the programmers, marks tree nodes
 * programmed and sends follow-up commands. There a failed step abandons only that node, and each
 * outcome goes to the AddInfo callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Telvanor.Configuration;
using BaseAdapter.Exceptions;
using Core;
using Core.Common;
using Core.Commands;
using Core.Commands.Params;
using Core.DeviceTypes;
using Core.Events;
using Core.Programmers;
using Core.tree;
using Engine.Commands;
using Engine.Dialogs;
using Engine.Exceptions;

namespace Engine
{
    public class ConfigLoader2 : BaseConfigThread
    {
        /// <summary>
        /// Node guid pairs walked by ThreadProc2; its Count also sets the progress step, so it must
        /// be assigned before that method runs.
        /// </summary>
        public ICollection<Core.Common.PairGuids> PairGuidses;
        /// <summary>
        /// Callback ThreadProc2 calls with each NodeGuid to get the prepared addresses, nodes and
        /// result holder; while it is null every pair is skipped, and a null return skips just that
        /// pair.
        /// </summary>
        public Func<Guid, AdditionalParameters> SetData;

        #region Реализация загрузчика включенной в версии 6.0.5.1

        /// <summary>
        /// Guids collected by the read branch of ProcessScheduler; the four-argument
        /// SetOrResetShedulers clears it before each descriptor pass.
        /// </summary>
        private readonly List<Guid> ignoreGuids = new List<Guid>();
        /// <summary>
        /// Selects the branch ProcessScheduler takes; the four-argument SetOrResetShedulers sets it
        /// to true before processing descriptors.
        /// </summary>
        private bool saveFastPass;

        #endregion

        #region Реализация загрузчика из ReadWriteForm

        /// <summary>
        /// Receives each node's CommandCheckResult from ThreadProc2, both on success and on every
        /// failure; it is invoked without a null check, so it must be set before ThreadProc2 runs.
        /// </summary>
        public Action<CommandCheckResult> AddInfo;
        /// <summary>
        /// Selected node guids read by ThreadProc; only the second constructor assigns it.
        /// </summary>
        private ICollection<PairGuids> nodesGUids;
        private BaseParams parameters;
        /// <summary>
        /// Selected device nodes in ascending device number, filled by CollectDevices and walked
        /// again by ProcessDevices and ThreadProc.
        /// </summary>
        private List<DeviceTreeNode> toWrite;
        /// <summary>
        /// Device info of the segment controller, taken from ksNode; it decides whether the network
        /// interface address is reset and is passed when resolving the segment programmer.
        /// </summary>
        private LonDevice control;
        /// <summary>
        /// Device info of the node being handled in ThreadProc's programmer loop; ThreadProc2
        /// declares a local of the same name instead.
        /// </summary>
        private LonDevice segmentMK;

        #endregion

        /// <summary>
        /// Passes the adapter to the base and turns off self-driven progress; ThreadProc2 fits this
        /// constructor, since it reads PairGuidses, SetData and AddInfo assigned afterwards and
        /// takes its adapter from each result.
        /// </summary>
        public ConfigLoader2(IAdapter adapter, ChangeProgress changeProgress)
            : base(null, null, adapter, changeProgress, null)
        {
            MaySetProgressBySelf = false;
        }

        /// <summary>
        /// Конструктор для записи конфигурации выбранных устройств
        /// </summary>
        public ConfigLoader2(ICollection<PairGuids> nodesGuid, BaseParams parameters,
            ChangeProgress changeProgress)
            : base(null, null, null, changeProgress, null)
        {
            // The adapter is left null here; CollectDevices later loads it from the segment's
            // adapter name.
            MaySetProgressBySelf = false;
            nodesGUids = nodesGuid;
            this.parameters = parameters;
        }

        /// <summary>
        /// Runs the selected-device path: collect, optionally reset the network interface,
        /// synchronize addresses, then resolve programmers; no data maps are written here. Every
        /// failure is logged and ends the process with an error message instead of propagating.
        /// </summary>
        public override void ThreadProc()
        {
            DeviceTreeNode nextNode = null;
            try
            {
                StartProcess("Инициализация");
                CollectDevices();
                // With an adapter node present, the network interface address is reset before
                // address synchronization when the controller has no NID, the adapter node lacks
                // WasProgrammed, or IsNeedSwitchEncript holds for the controller; with no adapter
                // node this step is skipped.
                if (adapterNode != null && (control.Addres.GetNID() == null ||
                                      (adapterNode.State & TreeNodeState.WasProgrammed) != TreeNodeState.WasProgrammed ||
                                      IsNeedSwitchEncript(control)))
                    SetNetInterfaceAddres(adapterInfo.Addres, 255);
                ProcessDevices();
                ChangeGlobalProcess(15, "Загрузка контроллера " + ksNode.Text);
                
                // The segment programmer must exist before the device loop; a null result aborts
                // the whole load naming the controller.
                segmentInfo.Programmer = GetProgrammer(segmentInfo, control);
                if (segmentInfo.Programmer == null)
                    throw new ConfigThreadException("Не определена версия ПО контроллера " + ksNode.Text);
                // Walks toWrite in device-number order; the controller is skipped because its
                // programmer was set above, and the first device without a programmer aborts the
                // rest.
                foreach (var t in toWrite)
                {
                    nextNode = t;
                    segmentMK = nextNode.Info as LonDevice;
                    if (nextNode.Guid != ksNode.Guid)
                    {
                        ChangeGlobalProcess(20, "Загрузка контроллера " + nextNode.Text);
                        segmentMK.Programmer = GetProgrammer(segmentMK);
                        if (segmentMK.Programmer == null)
                            throw new ConfigThreadException(string.Format("Не определена версия ПО контроллера {0}", nextNode.Text));    
                    }
                }
                EndProcess(string.Format("Загружено {0}", currNode.Text));
            }
            catch (ConfigThreadException exc)
            {
                log.Error(exc.Message);
                EndProcessWithError(exc.Message);
            }
            catch (ChangeEncryptionException exc)
            {
                // Encryption change failures are logged with their own message but shown to the
                // user with a fixed text.
                log.Error(exc.Message);
                EndProcessWithError("Невозможно обновить шифрование сегмента");
            }
            catch (StopConfigThreadException)
            {
                // Raised when the process is stopped; reported as an interrupted load.
                log.Error("Прервана загрузка контроллера");
                EndProcessWithError("Прервана загрузка контроллера");
            }
            catch(Exception ex)
            {
                // Any other exception is logged with a fixed text, without its own message.
                log.Error("Ошибка при загрузке контроллера");
                EndProcessWithError("Невозможно обновить шифрование сегмента");
            }
        }

        /// <summary>
        /// Сбор устройств для записи. Если в перечень устройств,
        /// выбранных для записи, не попекает КС выбрасывается исключение
        /// </summary>
        private void CollectDevices()
        {
            // Drops guids with no node, orders the rest by device Number and casts them to
            // DeviceTreeNode. The controller and segment come from the first, lowest-numbered
            // entry only, so the whole selection is handled within that entry's segment.
            toWrite = nodesGUids.Where(IsEntryInSegment).OrderBy(GetNodeNumber).Select(GetNode).ToList();
            if (toWrite.Count == 0)
                throw new ConfigThreadException("Не выбрано устройство для загрузки");
            // A missing controller node aborts the load.
            ksNode = dc.GetSegmentControllerNode(this, toWrite[0].SegmentGuid);
            if (ksNode == null)
                throw new ConfigThreadException("Не определен контроллер сегмента загружаемого устройства");
            control = ksNode.Info as LonDevice;
            segmentNode = ksNode.Segment;
            segmentInfo = segmentNode.Info as Core.DeviceTypes.Segment;
            // Replaces the adapter field, so later address and dialog steps use the segment's
            // adapter.
            adapter = LoadAdapter();
        }

        /// <summary>
        /// Определение используемого адаптера, если его нет то возвращает null
        /// </summary>
        /// <returns>Адаптер или null</returns>
        private IAdapter LoadAdapter()
        {
            log.Info("Определение адаптера связи");
            // The adapter name comes from the segment's device info; a null or empty name aborts
            // the load.
            var adapterName = ((segmentNode.GetDeviceInfo()).AdapterName);
            if (string.IsNullOrEmpty(adapterName))
                throw new ConfigThreadException("Нет информации о имени адаптера или имя адаптера не правильное");
            // The adapter tree node may be absent; adapterNodeGuid then becomes Guid.Empty and
            // ThreadProc skips the network interface reset.
            adapterNode = dc.GetNode(this, segmentInfo.GetAdapterNode()) as DeviceTreeNode;
            if (adapterNode != null)
                adapterNodeGuid = adapterNode.Guid;
            else
                adapterNodeGuid = Guid.Empty;
            log.Info("Используем адаптер {0}", adapterName);
            // The adapter instance is resolved by name through the application manager, with the
            // adapter node passed along even when it is null.
            return ApplicationManager.Instance.GetAdapter(adapterName, adapterNode);
        }

        /// <summary>
        /// Перерасчет адресов
        /// </summary>
        private void ProcessDevices()
        {
            // The controller is synchronized first because each device's UpdateAddres call takes
            // ksNode; if the controller is also in toWrite it passes through Init again and is
            // checked anew.
            Init(ksNode);
            foreach (var deviceTreeNode in toWrite)
            {
                Init(deviceTreeNode);
            }
        }

        /// <summary>
        /// Synchronizes one node: nothing happens when every address already has a NID; otherwise
        /// the user supplies an address through dialogs and UpdateAddres applies it with the
        /// controller node. A cancelled dialog yields null and aborts the load.
        /// </summary>
        private void Init(DeviceTreeNode node)
        {
            if (!IsNeedRecalculation(node))
                return;
            var newAddres = Init(node, false);
            if (newAddres == null)
                throw new ConfigThreadException("Не определен адрес соответствующий устройству" + node.Text);
            ChangeGlobalProcess(5, "Синхронизация устройства" + node.Text);
            UpdateAddres(newAddres, node.GetDeviceInfo(), ksNode);
        }

        /// <summary>
        /// Decides whether a node needs an address from the user. Info that is not DeviceCustomInfo
        /// and a missing address both abort the load. For a multi-address device the first index
        /// with a null NID returns true; three addresses that all hold a NID return false.
        /// </summary>
        private bool IsNeedRecalculation(DeviceTreeNode node)
        {
            DeviceCustomInfo info = node.Info as DeviceCustomInfo;
            if (info == null)
                throw new ConfigThreadException("Несоответствие типов устройства для записи" + node.Text);
            var multipleDevice = info as IMultipleAddress;
            if (multipleDevice != null)
            {
                for (var i = 0; i < multipleDevice.GetCount(); i++)
                {
                    if (multipleDevice.GetAddres(i) == null)
                        throw new ConfigThreadException(string.Format("У \"{0}\" не найдены все внутренние устройства", node.Text));
                    if (multipleDevice.GetAddres(i).GetNID() == null)
                    {
                        log.Info("Индикатор {0} требует синхронизации альбома", node.Text);
                        return true;    
                    }
                }
                return false;
            }
            if (info.Addres == null)
                throw new ConfigThreadException(string.Format("У \"{0}\" не найдены все внутренние устройства", node.Text));
            if (info.Addres.GetNID() == null)
            {
                log.Info("Индикатор {0} требует синхронизации альбома", node.Text);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Collects new addresses. With refresh false only addresses whose NID is null are asked
        /// for; true asks for every index. A multi-address device stores each found address back by
        /// index and returns the last; a cancel at any index returns null, while earlier indexes
        /// stay stored.
        /// </summary>
        private IAddres Init(DeviceTreeNode node, bool refresh)
        {
            var multipleDevice = node.Info as IMultipleAddress;
            IAddres newAddres = null;
            if (multipleDevice != null)
            {
                for (var i = 0; i < multipleDevice.GetCount(); i++)
                {
                    if (refresh || multipleDevice.GetAddres(i).GetNID() == null)
                    {
                        newAddres = Reinitialize(node, i);
                        if (newAddres == null)
                            return null;
                        multipleDevice.SetFoundAddres(i, newAddres);
                    }
                }
                return newAddres;
            }
            // Single-address path: the ID dialog and the found-device dialog repeat until the user
            // confirms, cancels or chooses Ignore; any other result of the second dialog asks for
            // the ID again.
            var ignoareDevise = false;
            log.Info("Пробуем определить адрес");
            do
            {
                using (var form = new EnterIDDialog(node, adapter))
                {
                    if (form.ShowDialog() == DialogResult.Cancel)
                    {
                        log.Info("Пользователь отменил перерасчет адреса");
                        return null;
                    }
                    newAddres = form.Address;
                }
                using (var form = new FoundDeviceDialog(node, newAddres, adapter, false))
                {
                    switch (form.ShowDialog())
                    {
                        case DialogResult.OK:
                            return newAddres;
                        case DialogResult.Cancel:
                            return null;
                        // Ignore leaves the loop; the entered address is then used for a Clear
                        // command and still returned.
                        case DialogResult.Ignore:
                            ignoareDevise = true;
                            break;
                    }
                }
            } while (!ignoareDevise);
            // Runs the Clear command against the node's guid at the entered address before handing
            // that address back.
            new Clear(string.Empty).ProcessCommand(node.Guid, new AddressParams(newAddres));
            return newAddres;
        }

        /// <summary>
        /// Same dialog loop as the single-address path of Init, but both dialogs get the inner
        /// address index; Init calls it once for each index that needs an address.
        /// </summary>
        protected IAddres Reinitialize(DeviceTreeNode node, int index)
        {
            IAddres newAddres;
            bool ignoareDevise = false;
            do
            {
                using (var form = new EnterIDDialog(node, adapter, index))
                {
                    if (form.ShowDialog() == DialogResult.Cancel)
                    {
                        log.Info("Пользователь отменил перерасчет адреса");
                        return null;
                    }
                    newAddres = form.Address;
                }
                using (var form = new FoundDeviceDialog(node, newAddres, adapter, index))
                {
                    switch (form.ShowDialog())
                    {
                        case DialogResult.OK:
                            return newAddres;
                        case DialogResult.Cancel:
                            return null;
                        case DialogResult.Ignore:
                            ignoareDevise = true;
                            break;
                    }
                }
            } while (!ignoareDevise);
            // As in Init, an ignored device is cleared at the entered address, which is then
            // returned.
            new Clear(string.Empty).ProcessCommand(node.Guid, new AddressParams(newAddres));
            return newAddres;
        }

        /// <summary>
        /// Per node the order is: synchronize controller then device address, resolve programmers
        /// and let them prepare, write data maps, mark tree nodes programmed, notify the controller
        /// or device, mark partitions, then reset or wink. A failed step records an error in the
        /// result, sends it to AddInfo and moves on.
        /// </summary>
        public void ThreadProc2()
        {
            StartProcess("Инициализация");
            // Counts only pairs that reach SetData; it places each node on the progress scale.
            var currentPart = 0;
            foreach (var nodeGuid in PairGuidses)
            {
                if (SetData == null)
                    continue;
                currentPart++;
                try
                {
                    var data = SetData(nodeGuid.NodeGuid);
                    if (data == null)
                        continue;
                    // Places each node at the middle of its share of 100 with integer arithmetic:
                    // with 3 pairs the step is 100/6 = 16, so nodes report 16, 48 and 80; with
                    // more than 50 pairs the step is 0 and every node reports 0.
                    ChangeGlobalProcess(100 / (PairGuidses.Count * 2) * (2 * currentPart - 1),
                        "Загрузка контроллера " + data.result.Node.Text);

                    // Each node can bring its own adapter; replacing the field sends all later
                    // adapter calls, including those in the helper methods, to this node's
                    // adapter.
                    adapter = data.result.Adapter;

                    // The reference comparisons of segmentMK and currentKs below tell a controller
                    // write from a separate device write.
                    var segmentMK = data.currNode.GetDeviceInfo();
                    var currentKs = data.ksNode.GetDeviceInfo();
                    var currentSegment = data.ksNode.Segment;
                    var currentSegmentInfo = currentSegment.GetDeviceInfo();

                    log.Info("Старт записи в {0}", data.result.Node.Text);

                    log.Info("Проверка адреса {0}");
                    ChangeCurrentProcess(5, "Синхронизация устройства" + data.ksNode.Text);
                    // The controller is synchronized before the device; a false result fails the
                    // node and skips everything after it.
                    if (!UpdateAddres(data.newKsAddres, currentKs, data.ksNode))
                    {
                        data.result.Errors.Add(string.Format("Не удалось синхронизировать устройство: {0}",
                            data.ksNode.Text));
                        data.result.IsOk = false;
                        AddInfo(data.result);
                        continue;
                    }

                    ChangeCurrentProcess(10, "Синхронизация устройства" + data.currNode.Text);
                    if (!UpdateAddres(data.newDeviceAddres, segmentMK, data.currNode))
                    {
                        data.result.Errors.Add(string.Format("Не удалось синхронизировать устройство: {0}",
                            data.currNode.Text));
                        data.result.IsOk = false;
                        AddInfo(data.result);
                        continue;
                    }

                    ChangeCurrentProcess(20, "Определение типа конфигурации записываемого сегмента");
                    // The segment programmer is resolved from the segment info and the controller;
                    // without one no configuration can be built for this node.
                    currentSegmentInfo.Programmer = GetProgrammer(currentSegmentInfo, currentKs);
                    if (currentSegmentInfo.Programmer == null)
                    {
                        data.result.Errors.Add("Не удалось определить тип конфигурации контроллера сегмента");
                        data.result.IsOk = false;
                        AddInfo(data.result);
                        continue;
                    }
                    else
                        log.Info("Тип конфигурации определен как {0}");

                    ChangeCurrentProcess(30, "Подготовка программы конфигурирования");
                    // The controller's programmer prepares its program for ksNode; false is
                    // reported as a write error naming the selected device.
                    if (!currentKs.Programmer.Programm(data.ksNode))
                    {
                        var error = String.Format("Ошибка при записи в прибор {0} возможено устройство не было добавленно в профиль",
                            data.currNode.Text);
                        log.Error(error);
                        ChangeCurrentProcess(30, error);
                        data.result.Errors.Add(error);
                        data.result.IsOk = false;
                        AddInfo(data.result);
                        continue;
                    }
                    // Only a separate device gets its own programmer and preparation; when the
                    // controller is the target, the controller's programmer covers it.
                    if (segmentMK != currentKs)
                    {
                        ChangeCurrentProcess(40, "Определение типа конфигурации записываемого устройства");
                        segmentMK.Programmer = GetProgrammer(segmentMK);
                        if (segmentMK.Programmer == null)
                        {
                            data.result.Errors.Add("Не удалось определить тип конфигурации выбранного устройства");
                            data.result.IsOk = false;
                            AddInfo(data.result);
                            continue;
                        }
                        log.Info("Тип конфигурации определен как {0}");

                        ChangeCurrentProcess(50, "Подготовка программы конфигурирования");
                        if (!segmentMK.Programmer.Programm(data.currNode))
                        {
                            var error = string.Format("Ошибка при записи в прибор {0} возможено устройство не было добавленно в профиль",
                                data.currNode.Text);
                            log.Error(error);
                            ChangeCurrentProcess(50, error);
                            data.result.Errors.Add(error);
                            data.result.IsOk = false;
                            AddInfo(data.result);
                            continue;
                        }
                    }

                    // Device maps come from the device's programmer, controller maps from the
                    // controller's programmer for this device; for a controller target both calls
                    // use the same programmer.
                    var maps = segmentMK.Programmer.GetDataMaps();
                    var mapsKs = currentKs.Programmer.GetDataMapsFor(segmentMK);

                    // With a CRC-checking controller programmer, all maps for the controller are
                    // gathered into one list for ProcessCrc; a separate device still has its own
                    // maps written directly first.
                    if (currentKs.Programmer is ICheckCRC)
                    {
                        var allMaps = new List<DataMap>();
                        // A controller write carries its own maps, then every segment descriptor
                        // from GetDeviceDescriptors, and the controller maps are appended last.
                        if (segmentMK == currentKs)
                        {
                            allMaps.AddRange(maps);
                            allMaps.AddRange(GetDeviceDescriptors(data, currentSegment, currentSegmentInfo));
                        }
                        else {
                            log.Info("Подготовка к записи {0} блоков конфигурации", maps.Count);
                            ChangeCurrentProcess(60, "Запись конфигурации устройства");
                            // Device blocks take progress from 60 to 80; a failed write skips the
                            // controller's CRC step.
                            if (!WriteDataMaps(segmentMK.Addres, maps, 60, 80))
                            {
                                data.result.Errors.Add(string.Format("Ошибка записи в прибор {0}", data.currNode.Text));
                                data.result.IsOk = false;
                                AddInfo(data.result);
                                continue;
                            }
                        }
                        allMaps.AddRange(mapsKs);
                        ChangeCurrentProcess(80, "Запись конфигурации устройства");
                        if (!ProcessCrc(data.ksNode, currentKs.Programmer as ICheckCRC, allMaps, false))
                        {
                            data.result.Errors.Add(string.Format("Ошибка записи в прибор {0}", data.ksNode.Text));
                            data.result.IsOk = false;
                            AddInfo(data.result);
                            continue;
                        }
                    }
                    else
                    {
                        // Without CRC checking, device maps and controller maps are written in two
                        // passes to their own addresses, with progress 60 to 80 and then 80 to 95.
                        log.Info("Подготовка к записи {0} блоков конфигурации", maps.Count);
                        ChangeCurrentProcess(60, "Запись конфигурации устройства");
                        if (!WriteDataMaps(segmentMK.Addres, maps, 60, 80))
                        {
                            data.result.Errors.Add(string.Format("Ошибка записи в прибор {0}", data.currNode.Text));
                            data.result.IsOk = false;
                            AddInfo(data.result);
                            continue;
                        }
                        log.Info("Подготовка к записи {0} блоков конфигурации", mapsKs.Count);
                        ChangeCurrentProcess(80, "Запись конфигурации устройства");
                        if (!WriteDataMaps(currentKs.Addres, mapsKs, 80, 95))
                        {
                            data.result.Errors.Add(string.Format("Ошибка записи в прибор {0}", data.ksNode.Text));
                            data.result.IsOk = false;
                            AddInfo(data.result);
                            continue;
                        }
                        // When ApplyStreletcEntitles is true, or absent since true is the default,
                        // the four-argument SetOrResetShedulers runs its descriptor pass; for a
                        // non-controller target it returns true at once.
                        if (Configuration.Instance.GetBoolParameter("ApplyStreletcEntitles", true) &&
                            !SetOrResetShedulers(data, currentSegmentInfo, currentSegment, currentKs))
                        {
                            data.result.Errors.Add("Ошибка отправки команды расчета времени");
                            data.result.IsOk = false;
                            AddInfo(data.result);
                            continue;
                        }
                    }

                    // After a controller write, partitions and partition groups with child
                    // entities and every hardware user of the segment are marked programmed in the
                    // tree.
                    if (segmentMK == currentKs)
                    {
                        var partitions = dc.GetLonPartitions(currentSegment);
                        foreach (LonPartitionTreeNode partition in partitions)
                        {
                            if (partition.GetChildEntities().Count != 0)
                                ApplicationManager.Instance.Programmed(partition);
                        }
                        var partitionGroups = dc.GetPartitionGroupsBySegment(data.ksNode.SegmentGuid);
                        foreach (LonPartitionGroupTreeNode partitionGroup in partitionGroups)
                        {
                            if (partitionGroup.GetChildEntities().Count != 0)
                                ApplicationManager.Instance.Programmed(partitionGroup);
                        }
                        foreach (HWUserTreeNode user in dc.GetUsers(this, currentSegment.Guid))
                        {
                            ApplicationManager.Instance.Programmed(user);
                        }
                    }

                    // Notifies about the written device; the device info is passed both as the
                    // device and as the type info that SetOrResetAdapter tests.
                    if (!SetOrResetAdapter(segmentMK, segmentMK, currentKs, data.newDeviceAddres))
                    {
                        data.result.Errors.Add("Не удалось синхронизировать адаптер");
                        data.result.IsOk = false;
                        AddInfo(data.result);
                        continue;
                    }

                    // Marks partition children only when neither address changed; its failure
                    // reuses the adapter step's message.
                    if (!ProgramPartitions(segmentMK, data.newDeviceAddres, data.newKsAddres, currentSegment))
                    {
                        data.result.Errors.Add("Не удалось синхронизировать адаптер");
                        data.result.IsOk = false;
                        AddInfo(data.result);
                        continue;
                    }

                    ChangeCurrentProcess(98, "Cброс счетчиков данных");
                    // The result of the reset or wink is ignored here; a failed controller restart
                    // has already added its error to the result inside the method.
                    SetOrResetShedulers(data, currentKs, segmentMK);
                    AddInfo(data.result);
                    ApplicationManager.Instance.Programmed(data.currNode);
                }
                catch (Exception e)
                {
                    // After a stop request any exception ends the whole loop; otherwise it is
                    // rethrown and leaves ThreadProc2 without reaching EndProcess.
                    if(stop)
                        break;
                    throw e;
                }
            }
            EndProcess(string.Format("Загружено {0}", currNode.Text));
        }

        /// <summary>
        /// Отмечает записанными разделы устройства, если адреса устройства и КС не менялись,
        /// и сообщает об этом устройству
        /// </summary>
        /// <returns>Успешность выполнения команды</returns>
        private bool ProgramPartitions(DeviceCustomInfo device, IAddres newDeviceAddres, IAddres newKsAddres, SegmentTreeNode segment)
        {
            // Any new address, controller or device, makes this a no-op that returns true.
            if (newDeviceAddres != null || newKsAddres != null)
                return true;
            var programmed = false;
            var partitions = dc.GetLonPartitions(segment);
            foreach (LonPartitionTreeNode partition in partitions)
            {
                // Only container partitions are searched for children.
                if (partition.PartitionInfo.PartitionType != PartitionTypes.PartitionContainer)
                    continue;
                foreach (Guid childGuid in partition.GetChildEntities())
                {
                    var child = dc.GetNode(this, childGuid) as StreletcPartitionTreeNode;
                    // A child counts when it is a StreletcPartitionTreeNode whose DeviceNumber
                    // equals the device Number and which lacks WasProgrammed; each such child is
                    // marked.
                    if (child != null && device.Number == child.PartitionInfo.DeviceNumber &&
                        (child.State & TreeNodeState.WasProgrammed) != TreeNodeState.WasProgrammed)
                    {
                        ApplicationManager.Instance.Programmed(child);
                        programmed = true;
                    }
                }
            }
            // The command is sent to the device only if something was marked, and a null reply
            // from SetCommand is the only failure.
            if (programmed && adapter.SetCommand(device.Addres, 47, new byte[] { 8 }, 1) == null)
                return false;
            return true;
        }

        /// <summary>
        /// Перезапускает записанное устройство или контроллер сегмента, либо подает им команду индикации
        /// </summary>
        /// <returns>Успешность выполнения команды</returns>
        private bool SetOrResetShedulers(AdditionalParameters data, DeviceCustomInfo controller, DeviceCustomInfo device)
        {
            // The target is the controller when ksNode and currNode share a guid. Cases: changed
            // controller address is reset and polled, unchanged controller winks, device with a
            // new address is reset, unchanged device winks.
            var isController = data.ksNode.Guid == data.currNode.Guid;
            if (isController && (data.newKsAddres != null || data.newDeviceAddres != null))
            {
                ChangeCurrentDescription("Перезапуск устройства " + data.ksNode.Text);
                if (!adapter.Reset(controller.Addres))
                    return false;
                var attempt = 0;
                // After reset the controller is read up to 10 times with no delay between
                // attempts; the first reply carrying data counts as success.
                for (; attempt < 10; attempt++)
                {
                    var message = adapter.ReadRAM(controller.Addres, 2, 0);
                    if (message != null && message.Data != null)
                        break;
                }
                // attempt reaches 10 only when no read returned data; the error is recorded and
                // the result sent to AddInfo here.
                if (attempt >= 10)
                {
                    data.result.Errors.Add(string.Format("Не удалось синхронизировать устройство: {0}",
                        data.ksNode.Text));
                    data.result.IsOk = false;
                    AddInfo(data.result);
                    return false;
                }
                return true;
            }
            if (isController)
            {
                // The Wink result is not checked, so this branch always returns true.
                adapter.Wink(controller.Addres);
                return true;
            }
            // For a separate device only newDeviceAddres is checked; a new controller address
            // alone leads to a wink.
            if (data.newDeviceAddres != null)
            {
                ChangeCurrentDescription("Перезапуск устройства " + data.currNode.Text);
                if (!adapter.Reset(device.Addres))
                    return false;
                return true;
            }
            adapter.Wink(device.Addres);
            return true;
        }

        /// <summary>
        /// Передает команду о записанном устройстве контроллеру сегмента или самому устройству
        /// </summary>
        /// <returns>Успешность выполнения команды</returns>
        private bool SetOrResetAdapter(DeviceCustomInfo device, DeviceCustomInfo typeInfo, DeviceCustomInfo controller, Core.IAddres newAddres)
        {
            // The command needs a time read from the controller; without it nothing is sent and
            // the method returns false.
            var command = CreateDeviceCommand(device, controller);
            if (command == null)
                return false;
            // The command goes to the device itself only when its Type is 22, SubType is 0 and no
            // new address was given; every other case goes to the controller. SetCommand's result
            // is not checked, so a built command always returns true.
            if (typeInfo.Type == 22 && typeInfo.SubType == 0 && newAddres == null)
                adapter.SetCommand(device.Addres, 2, command, command.Length);
            else
                adapter.SetCommand(controller.Addres, 2, command, command.Length);
            return true;
        }

        private byte[] CreateDeviceCommand(DeviceCustomInfo device, DeviceCustomInfo controller)
        {
            // Builds a 16-byte message: the converted controller time first, then fields at fixed
            // positions.
            var answer = new byte[16];
            // A null message, null data or a null conversion result each make the method return
            // null.
            var oldTime = adapter.ReadRAM(controller.Addres, 6, 13);
            if (oldTime == null || oldTime.Data == null)
            {
                return null;
            }
            var time = DateTimeConverter.CreateDateTimeArray(oldTime.Data);
            if (time == null)
            {
                return null;
            }
            // Time fills the leading bytes; byte 3 then gets its top bit set and bytes 4 to 9 are
            // overwritten. Array.Copy throws if the time array is longer than 16.
            Array.Copy(time, answer, time.Length);
            answer[3] |= 128;
            answer[4] = 57; // номер сообщения передаваемый адаптеру
            answer[5] = (byte)(device.Number >> 8); //старший байт номера записываемого устройства
            answer[6] = (byte) device.Number; // младший байт номера записываемого устройства
            // Example: Number 300 (0x012C) gives byte 5 = 0x01, byte 6 = 0x2C and byte 7 = 600
            // truncated to 0x58, leaving bit 0 free for the partition number's ninth bit.
            answer[7] = (byte) (device.Number << 1); // здесь еще бит старшей записи для номера раздела
            // The partition number is sent zero-based in nine bits: PartitionNumber 258 gives 257,
            // which sets bit 0 of byte 7 (0x59 in the example) and puts 0x01 in byte 8.
            // PartitionNumber 0 gives -1, which sets that bit and writes 255.
            var partitionNumber = device.PartitionNumber - 1;
            if ((partitionNumber & 256) > 0)
                answer[7] |= 1;
            answer[8] = (byte) partitionNumber;
            // Byte 9 holds Type in the low bits and SubType shifted left by five: Type 4 with
            // SubType 3 gives 0x64, and SubType bits above the third are lost in the byte cast.
            answer[9] = device.Type;
            answer[9] |= (byte)(device.SubType << 5);
            return answer;
        }

        /// <summary>
        /// Gathers descriptor maps in a fixed order: devices, partitions, partition groups, relay
        /// groups, users, user groups, each converted by TransformToList. A segment programmer that
        /// is not an AbstractSegmentProg yields an empty list after logging, so ProcessCrc then
        /// gets no descriptors.
        /// </summary>
        private List<DataMap> GetDeviceDescriptors(AdditionalParameters data, DeviceTreeNode nodeDevice, DeviceCustomInfo info)
        {
            var maps = new List<DataMap>();
            var programmer = info.Programmer as AbstractSegmentProg;
            if (programmer == null)
            {
                log.Error("Нарушение загрузчика повереня конфигурации", true);
                return maps;
            }
            //descriptors
            var descriptors = programmer.GetDevicesDescriptors(nodeDevice, data.ksNode);
            maps.AddRange(TransformToList(programmer, descriptors));
            //partition descriptors
            descriptors = programmer.GetPartitionsDescriptors(nodeDevice, data.ksNode);
            maps.AddRange(TransformToList(programmer, descriptors));

            //partitionGroups descriptors
            descriptors = programmer.GetPartitionGroupsDescriptors(nodeDevice, data.ksNode);
            maps.AddRange(TransformToList(programmer, descriptors));

            //relayGroup descriptors
            descriptors = programmer.GetRelayGroupsDescriptors(nodeDevice, data.ksNode);
            maps.AddRange(TransformToList(programmer, descriptors));

            // user
            descriptors = programmer.GetUsersDescriptors(nodeDevice, data.ksNode);
            maps.AddRange(TransformToList(programmer, descriptors));

            // user group
            descriptors = programmer.GetUserGroupsDescriptors(nodeDevice, data.ksNode);
            maps.AddRange(TransformToList(programmer, descriptors));

            return maps;
        }

        /// <summary>
        /// Runs only for a controller write; any other target returns true untouched. It covers the
        /// same six descriptor kinds as GetDeviceDescriptors, one ProcessScheduler call each with
        /// progress 15 to 90. The flag is set and the guid list cleared first, so each call here
        /// takes the write branch.
        /// </summary>
        private bool SetOrResetShedulers(AdditionalParameters data, DeviceCustomInfo info, DeviceTreeNode nodeDevice, DeviceCustomInfo infoMK)
        {
            if (data.ksNode.Guid != data.currNode.Guid)
                return true;
            saveFastPass = true;
            ignoreGuids.Clear();
            var programmer = info.Programmer as AbstractSegmentProg;
            if (programmer == null)
            {
                log.Error("Нарушение загрузчика повереня конфигурации", true);
                // A missing segment programmer returns false, which ThreadProc2 reports as a
                // failed time calculation command.
                return false;
            }
            //descriptors
            ChangeCurrentProcess(15, "Сброс счетчиков обрыва устройств");
            var descriptors = programmer.GetDevicesDescriptors(nodeDevice, data.ksNode);
            ProcessScheduler(programmer, descriptors, infoMK);
            //partition descriptors
            ChangeCurrentProcess(30, "Сброс счетчиков обрыва границ помещений");
            descriptors = programmer.GetPartitionsDescriptors(nodeDevice, data.ksNode);
            ProcessScheduler(programmer, descriptors, infoMK);
            //partitionGoups descriptors
            ChangeCurrentProcess(45, "Сброс счетчиков обрыва групп помещений");
            descriptors = programmer.GetPartitionGroupsDescriptors(nodeDevice, data.ksNode);
            ProcessScheduler(programmer, descriptors, infoMK);
            //relayGroup descriptors
            ChangeCurrentProcess(60, "Сброс счетчиков обрыва групп реле");
            descriptors = programmer.GetRelayGroupsDescriptors(nodeDevice, data.ksNode);
            ProcessScheduler(programmer, descriptors, infoMK);
            // user
            ChangeCurrentProcess(75, "Сброс счетчиков обрыва групп пользователей");
            descriptors = programmer.GetUsersDescriptors(nodeDevice, data.ksNode);
            ProcessScheduler(programmer, descriptors, infoMK);
             // user group
            ChangeCurrentProcess(90, "Сброс счетчиков обрыве зон прав");
            descriptors = programmer.GetUserGroupsDescriptors(nodeDevice, data.ksNode);
            ProcessScheduler(programmer, descriptors, infoMK);
            return true;
        }

        /// <summary>
        /// Copies the programmer's dictionary into a new Dictionary, lets the programmer convert
        /// the copy's entries to array form, and returns the values in the copy's enumeration
        /// order, keeping the supplied collection apart from the converted one.
        /// </summary>
        private List<DataMap> TransformToList(AbstractSegmentProg programmer, IDictionary<CustomTreeNode, DataMap> dictionary)
        {
            var descriptorsDictionary = new Dictionary<CustomTreeNode, DataMap>();
            foreach (var map in dictionary)
            {
                descriptorsDictionary.Add(map.Key, map.Value);
            }
            programmer.ProcessDevicesDescriptorsToArray(descriptorsDictionary);
            var result = new List<DataMap>();
            foreach (var map in descriptorsDictionary)
            {
                result.Add(map.Value);
            }
            return result;
        }

        private void ProcessScheduler(AbstractSegmentProg programmer, Dictionary<CustomTreeNode, DataMap> descriptors, DeviceCustomInfo infoMK)
        {
            // The write branch copies and converts the descriptors as TransformToList does, then
            // writes them to infoMK through WriteDataMaps without checking the result.
            if (saveFastPass)
            {
                var descriptorsDictionary = new Dictionary<CustomTreeNode, DataMap>();
                foreach (var map in descriptors)
                {
                    descriptorsDictionary.Add(map.Key, map.Value);
                }
                programmer.ProcessDevicesDescriptorsToArray(descriptorsDictionary);
                WriteDataMaps(infoMK, descriptorsDictionary);
            } else 
            {
                ReadDataMaps(infoMK, descriptors);
                programmer.ProcessDevicesDescriptorsToString(descriptors);
                foreach (var map in descriptors)
                {
                    ignoreGuids.Add(map.Key.Guid);
                }
            }
        }

        private bool IsEntryInSegment(PairGuids x)
        {
            // Unknown guids are dropped here before ordering, so GetNodeNumber only sees guids
            // that resolve to a node.
            return dc.GetNode(this, x.NodeGuid) != null;
        }

        private int GetNodeNumber(PairGuids a)
        {
            // Sort key for CollectDevices: the node's device Number, ascending.
            return dc.GetNode(this, a.NodeGuid).Info.Number;
        }

        private DeviceTreeNode GetNode(PairGuids a)
        {
            // A node that is not a DeviceTreeNode becomes a null entry in toWrite.
            return dc.GetNode(this, a.NodeGuid) as DeviceTreeNode;
        }
    }
}
