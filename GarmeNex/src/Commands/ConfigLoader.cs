/*
 * Runs on a worker thread and pushes a prepared configuration into a target device and its segment
 * controller (ksNode). ThreadProc first gets a programmer for the controller. When the target is a
 * different node, it checks the controller's firmware against what the target requires, updates
 * the target's address and gets the target's programmer. Both programmers then build data maps,
 * which are written to the target first and to the controller second, while progress moves from 10
 * to 95. If the target is the controller itself, the segment's partitions, partition groups, users
 * and relay groups are marked programmed. A completion command ends the run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

using Telvanor.Configuration;

using BaseAdapter.Exceptions;

using Core;
using Core.Common;
using Core.DeviceTypes;
using Core.Programmers;
using Core.tree;

using Engine;
using Engine.Exceptions;

using Localization;
using Engine.Utils.TextGenerators;

namespace GarmeNex.Commands
{
    /// <summary>
    /// Поток загрузки, буферирует конфигурацию и затем загружает ее в устройство.
    /// </summary>
    public class ConfigLoader : BaseConfigThread
    {
        /// <summary>
        /// Информация о целевом устройстве
        /// </summary>
        private readonly LonDevice currInfo;
        /// <summary>
        /// Информация о КСГ сегмета
        /// </summary>
        private readonly LonDevice ksInfo;
        /// <summary>
        /// Ссылка на узел КСГ
        /// </summary>
        private readonly SegmentTreeNode segmentNode;
        /// <summary>
        /// Новый адрес КСГ
        /// </summary>
        private readonly IAddres newKsAddres;
        /// <summary>
        /// Новый адрес устройства
        /// </summary>
        private readonly IAddres newDeviceAddres;
        /// <summary>
        /// Были ли записаны дескрипторы
        /// </summary>
        private bool write;

        /// <summary>
        /// Holds the Guid of every node whose data map Process read back from the controller;
        /// Process is the only code here that adds to it.
        /// </summary>
        private readonly List<Guid> guidList = new List<Guid>();

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="ksNode">Ссылка на ветку устройства, выбранного для программирования</param>
        /// <param name="node">Ссылка на ветку КСГ</param>
        /// <param name="adapter">Ссылка на адаптер</param>
        /// <param name="changeProgress">Делегат изменения процесса</param>
        /// <param name="showSpeed">Делегат отображения скорости</param>
        /// <param name="newKsAddres">новый адрес КСГ</param>
        /// <param name="newDeviceAddres">новый адрес устройства</param>
        public ConfigLoader(DeviceTreeNode ksNode, CustomTreeNode node, IAdapter adapter, ChangeProgress changeProgress, ShowSpeed showSpeed, IAddres newKsAddres, IAddres newDeviceAddres)
            :base(ksNode, node, adapter, changeProgress, showSpeed)
        {
            log.Info("Создание потока загрузки конфигурации в устройство {0}", node.Text);
            // Both fields come from as-casts, so a node whose Info is not a LonDevice leaves the
            // field null, and the failure shows up later in ThreadProc rather than here.
            currInfo = node.Info as LonDevice;
            ksInfo = ksNode.Info as LonDevice;
            this.newKsAddres = newKsAddres;
            this.newDeviceAddres = newDeviceAddres;
            segmentNode = ksNode.Segment;
            // segmentInfo and systemInfo are inherited fields, set here from the controller node's
            // segment and system nodes.
            segmentInfo = segmentNode.Info as Segment;

            systemInfo = ksNode.System.Info as Core.DeviceTypes.System;

            // The adapter node is resolved only when the segment names one; with Guid.Empty,
            // adapterNode and adapterInfo keep whatever the base class gave them.
            if (segmentInfo.GetAdapterNode() != Guid.Empty)
            {
                adapterNode = dc.GetNode(this, segmentInfo.GetAdapterNode()) as DeviceTreeNode;
                adapterInfo = adapterNode.GetDeviceInfo();
            }
        }

        /// <summary>
        /// result becomes true only after every step, including the completion command, has
        /// succeeded; each early return leaves it unchanged.
        /// </summary>
        public override void ThreadProc()
        {
            try
            {
                log.Info("Поток загрузки конфигурации запущен");
                StartProcess(LocStrings.Localization.ConfigLoaderID206.LocKey());
                ChangeGlobalProcess(10, string.Format(LocStrings.Localization.ConfigLoaderID179.LocKey(), ksNode.Text));
                // A null programmer ends the thread here without a call to EndProcessWithError in
                // this method.
                ksInfo.Programmer = this.GetProgrammer(ksInfo);
                if (ksInfo.Programmer == null)
                    return;
                // если узел, адрес которого необходимо изменить, то сначала меняем адрес
                if (currNode.Guid != ksNode.Guid)
                {
                    // For example, if the target requires firmware 12 and the controller reports
                    // 10, the run ends with an error before any address change or write.
                    if (currInfo.GetRequiredKsgFirmwareVersion() > ksInfo.FirmwareVersion)
                    {
                        var ermsg = string.Format(LocStrings.Localization.ConfigLoaderID231.LocKey(), currNode.Text, currInfo.GetRequiredKsgFirmwareVersion());
                        EndProcessWithError(ermsg);
                        return;
                    }
                    ChangeGlobalProcess(15, string.Format(LocStrings.Localization.ConfigLoaderID222.LocKey(), currNode.Text));
                    // UpdateAddres runs before the target's programmer is requested; a false
                    // result stops the thread with nothing written.
                    if (!UpdateAddres(newDeviceAddres, currInfo, currNode))
                        return;
                    ChangeGlobalProcess(20, string.Format(LocStrings.Localization.ConfigLoaderID179.LocKey(), currNode.Text));
                    currInfo.Programmer = this.GetProgrammer(currInfo);
                    if (currInfo.Programmer == null)
                        return;
                }

                // далее обрабатываем настройки
                ChangeGlobalProcess(30, LocStrings.Localization.ConfigLoaderID203.LocKey());
                // The controller's programmer runs first; if it fails, the error text still uses
                // the target's name (currNode.Text).
                if (!ksInfo.Programmer.Programm(ksNode))
                {
                    var erm = string.Format(LocStrings.Localization.ConfigCleanerID115.LocKey(), currNode.Text);
                    log.Error(erm);
                    EndProcessWithError(erm);
                    return;
                }
                if (ksNode.Guid != currNode.Guid)
                {
                    ChangeGlobalProcess(50, LocStrings.Localization.ConfigLoaderID203.LocKey());
                    if (!currInfo.Programmer.Programm(currNode))
                    {
                        var erm = string.Format(LocStrings.Localization.ConfigCleanerID115.LocKey(), currNode.Text);
                        log.Error(erm);
                        EndProcessWithError(erm);
                        return;
                    }
                }
                // list holds the target's own maps, and ksList holds the maps the controller keeps
                // for this target; both are taken after the Programm calls above.
                var list = currInfo.Programmer.GetDataMaps();
                var ksList = ksInfo.Programmer.GetDataMapsFor(currInfo);
                ChangeGlobalProcess(60, LocStrings.Localization.ConfigLoaderID56.LocKey());

                // Thanks to short-circuiting, command 11 with payload 1 is sent only when there
                // are maps to write and the type is supported; a null reply aborts before any map
                // is written.
                if (list.Count > 0 && IsSupportSetProgrammMode(currInfo) && adapter.SetCommand(currInfo.Addres, 11, new byte[] { 1 }, 1) == null)
                {
                    string msg = log.Error(LocStrings.Localization.SetProgModeError.LocKey(), currNode.Text);
                    EndProcessWithError(msg);
                    return;
                }
                // The finally block sends command 11 with payload 0 under the same condition, so
                // programming mode is left whether the writes succeed, fail or throw.
                try
                {
                    // The target's maps go to its own address, with progress running from 60 to
                    // 80.
                    if (!WriteDataMaps(currInfo.Addres, list, 60, 80))
                    {
                        log.Error("Ошибка записи настроек в устройство {0} c адресом {1}", currNode.Text, currInfo.Addres);
                        EndProcessWithError(string.Format(LocStrings.Localization.ConfigLoaderID120.LocKey(), currNode.Text));
                        return;
                    }

                    ChangeGlobalProcess(80, LocStrings.Localization.ConfigLoaderID56.LocKey());
                    // Controller maps are written only after the target's maps succeed, with
                    // progress from 80 to 95; a failure here leaves the target already written.
                    if (!WriteDataMaps(ksInfo.Addres, ksList, 80, 95))
                    {
                        log.Error("Ошибка записи настроек в устройство {0} c адресом {1}", ksNode.Text, ksInfo.Addres);
                        EndProcessWithError(string.Format(LocStrings.Localization.ConfigLoaderID120.LocKey(), ksNode.Text));
                        return;
                    }
                }
                finally
                {
                    if (list.Count > 0 && IsSupportSetProgrammMode(currInfo))
                        adapter.SetCommand(currInfo.Addres, 11, new byte[] { 0 }, 1);
                }

                Configuration.Instance.GetBoolParameter("ReadWriteDescriptions", true);

                // Only when the controller is itself the target are these entities marked
                // programmed: partitions and partition groups with at least one child entity,
                // users with a non-null password, and every relay group. WasProgrammedKsg then
                // records the controller.
                if (ksNode.Guid == currNode.Guid)
                {
                    var partitions = dc.GetLonPartitions(this.segmentNode);
                    foreach (LonPartitionTreeNode p in partitions)
                        if (p.GetChildEntities().Count != 0)
                            ApplicationManager.Instance.Programmed(p);

                    var partitionGroups = dc.GetPartitionGroupsBySegment(ksNode.SegmentGuid);
                    foreach (LonPartitionGroupTreeNode p in partitionGroups)
                        if (p.GetChildEntities().Count != 0)
                            ApplicationManager.Instance.Programmed(p);

                    //Пользователи
                    var users = dc.GetUsers(this, this.segmentNode.Guid);
                    foreach (HWUserTreeNode p in users)
                        if (p.UserInfo.Password != null)
                            ApplicationManager.Instance.Programmed(p);

                    //Группы выходов
                    var groups = dc.GetRelayGroups(this, this.segmentNode.Guid);
                    foreach (var p in groups)
                        ApplicationManager.Instance.Programmed(p);

                    dc.WasProgrammedKsg(this, ksNode.Guid);
                }
                // The second argument is true only when a new device address was supplied to the
                // constructor.
                if (!SendProgrammCompleted(currInfo, newDeviceAddres != null))
                {
                    log.Error("Ошибка записи события об окончании програмирования устройтва {0}", currNode.Text);
                    EndProcessWithError(LocStrings.Localization.ConfigLoaderID119.LocKey());
                    return;
                }

                result = true;
                EndProcess(string.Format(LocStrings.Localization.ConfigLoaderID190.LocKey(), currNode.Text));
            }
            catch (ChangeEncryptionException ex)
            {
                // The exception's own message is only logged; the user sees the generic
                // ConfigLoaderID150 text, as for unexpected exceptions.
                log.Error(ex.Message);
                EndProcessWithError(LocStrings.Localization.ConfigLoaderID150.LocKey());
            }
            catch (ThreadAbortException)
            {
                // A stop, through ThreadAbortException or StopConfigThreadException, is only
                // logged, and EndProcessWithError is not called.
                log.Error("Процесс программирования был остановлен.");
            }
            catch (StopConfigThreadException)
            {
                log.Error("Процесс программирования был остановлен.");
            }
            catch (IncorrectUserException em)
            {
                // Unlike the other handlers, the exception's message is shown to the user as it
                // stands.
                log.Error(em.Message);
                EndProcessWithError(em.Message);
            }
            catch (Exception err)
            {
                log.Error("Процесс программирования завершился с эксепшеном.");
                log.Error(err.Message, err);
                EndProcessWithError(LocStrings.Localization.ConfigLoaderID150.LocKey());
            }
        }

        /// <summary>
        /// Поддерживает ли устройство включение режима программирования через SetCommand.
        /// </summary>
        /// <param name="info">Информация об устройстве</param>
        private static bool IsSupportSetProgrammMode(DeviceCustomInfo info)
        {
            // Type 22 accepts subtypes 0 and 1, type 23 only subtype 2, and type 27 only subtype
            // 0; for example, type 23 with subtype 0 gives false, as does any other type.
            switch (info.Type)
            {
                case 22:
                    return info.SubType == 0 || info.SubType == 1;
                case 23:
                    return info.SubType == 2;
                case 27:
                    return info.SubType == 0;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Обработка словаря DataMap-ов.
        /// </summary>
        /// <param name="progr">Программатор</param>
        /// <param name="list">Словарь DataMap-ов для обработки</param>
        private void Process(AbstractSegmentProg progr, Dictionary<CustomTreeNode, DataMap> list)
        {
            // With write set, the maps are converted to arrays on a copy and written to the
            // controller. Otherwise they are read from the controller, unset descriptors get
            // defaults, and each key's Guid is appended to guidList.
            if (write)
            {
                // Because of the copy, list itself is handed to neither
                // ProcessDevicesDescriptorsToArray nor WriteDataMaps.
                var l = new Dictionary<CustomTreeNode, DataMap>();
                foreach (var pair in list)
                    l.Add(pair.Key, pair.Value);
                progr.ProcessDevicesDescriptorsToArray(l);
                WriteDataMaps(ksInfo, l);
            }
            else
            {
                ReadDataMaps(ksInfo, list);
                // Установка не записанных дескрипторов в значение по умолчанию
                progr.ProcessDevicesDescriptorsToString(list);

                foreach (var pair in list)
                    guidList.Add(pair.Key.Guid);
            }
        }

        /// <summary>
        /// Получение строки версии устройства
        /// </summary>
        /// <param name="info">Информация об устройсве</param>
        protected override string GetVersion(DeviceCustomInfo info)
        {
            // A null info gives an empty string, while a missing reply gives null, so callers can
            // receive either empty outcome.
            if (info == null)
                return string.Empty;
            var m = adapter.ReadRAM(info.Addres, 2, 0);
            if (m == null || m.Data == null) return null;
            // The first byte packs the type into its low five bits and the subtype into its top
            // three; 0x56 gives type 22 and subtype 2.
            byte type = (byte)(m.Data[0] & 0x1F);
            byte subtype = (byte)((m.Data[0] >> 5) & 7);

            // FirmwareVersion is updated from the second byte before the type check, so it changes
            // even when an exception follows.
            info.FirmwareVersion = m.Data[1];
            var desc = ApplicationManager.Instance.GetDevicesCollection().GetDeviceDescription(type, subtype);

            // If the device reports a type or subtype other than the configured one, an
            // ApplicationException is thrown naming the owner and the type actually found.
            if (type != info.Type || subtype != info.SubType)
            {
                var erm = string.Format(LocStrings.Localization.BaseConfigThreadID23.LocKey(), Engine.Utils.TextGenerators.TextDecorator.Run(info.Owner), desc.Name);
                log.Error(erm);
                throw new ApplicationException(erm);
            }

            // For example, description key K with firmware 7 gives "K_version7".
            return string.Format("{0}_version{1}",desc.Key,info.FirmwareVersion);
        }

        /// <summary>
        /// PatternCrutch builds the payload from the controller's info and the target. A null
        /// payload returns false with nothing sent; otherwise the reply to command 2 is not
        /// checked, so true only means the command was sent.
        /// </summary>
        protected override bool SendProgrammCompleted(DeviceCustomInfo info, bool isNewDevice)
        {
            var m = ksNode.GetDeviceInfo();
            byte[] data = PatternCrutch(m, info);
            if (data == null)
                return false;

            adapter.SetCommand(info.Addres, 2, data, data.Length);
            return true;
        }
    }
}
