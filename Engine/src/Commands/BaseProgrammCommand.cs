/*
 * Base class for commands that program devices through a network adapter. It locates a device's
 * tree node, the node's segment and the segment's controller node, opens the segment's adapter,
 * and checks that the controller answers a domain query at its stored address. PreCommandCheck
 * fills the shared node fields and the adapter, so it must run before GetProgrammer, QueryDomain,
 * the Reinitialize methods or SetNetInterfaceAddres. PreCommandCheckWithInitialize goes further:
 * when the controller or the current device has an address without a factory number, it lets the
 * user locate the device through dialogs and records the new address and reset flags for derived
 * commands. GetProgrammer reads the device's version from its RAM and asks a factory for a
 * matching programmer.
 */
using System;
using Core.DeviceTypes;
using Core;
using Core.tree;
using Core.Logger;
using BaseAdapter.Exceptions;
using Core.Programmers;
using Core.Exceptions;
using System.Windows.Forms;
using Core.Commands;
using Core.Commands.Params;
using Engine.Controls;
using Engine.Dialogs;
using Engine.Exceptions;
using Localization;

namespace Engine.Commands
{
    /// <summary>
    /// Every check call overwrites the node fields, so their values describe only the node from the
    /// latest PreCommandCheck or PreBuildSegmentCheck on this instance.
    /// </summary>
    public abstract class BaseProgrammCommand : BaseCommand
    {
        /// <summary>
        /// guid ноды шлюза связанного с текущей нодой
        /// </summary>
        protected Guid adapterNodeGuid = Guid.Empty;
        /// <summary>
        /// нода коммукационного контроллера
        /// </summary>
        protected DeviceTreeNode ksNode;
        /// <summary>
        /// нода текущего устройства
        /// </summary>
        protected DeviceTreeNode currNode;
        /// <summary>
        /// нода сегмента
        /// </summary>
        protected DeviceTreeNode segmentNode;
        /// <summary>
        /// нода с параметрами адаптера
        /// </summary>
        protected CustomTreeNode adapterNode;
        /// <summary>
        /// данные текущей ноды
        /// </summary>
        protected LonDevice currInfo;
        /// <summary>
        /// Перепрописать информацию о коммукационном контроллере
        /// </summary>
        protected bool needResetKs;
        /// <summary>
        /// Перепрописать информацию о ноде
        /// </summary>
        protected bool needResetCurrentInfo;
        /// <summary>
        /// адаптер через котороый взаимодействуем с нодой
        /// </summary>
        private IAdapter adapter = null;
        /// <summary>
        /// логгер
        /// </summary>
        protected Logger log;
        /// <summary>
        /// Класс, отвечающий за загрузку и сохранение всех данных о дереве
        /// </summary>
        protected DataController dc;
        /// <summary>
        /// Taken from ApplicationManager.GetNetworkAdapter. QueryDomain uses it only to build a
        /// probe address from a device's factory number.
        /// </summary>
        protected BaseAdapterFactory nf;
        /// <summary>
        /// версия устройства в нодой
        /// </summary>
        protected string version = null;
        /// <summary>
        /// Новый адрес коммуникационного контроллера
        /// </summary>
        protected IAddres newKsAddres = null;
        /// <summary>
        /// Новый адрес стандартного устройства
        /// </summary>
        protected IAddres newDeviceAddres = null;
        /// <summary>
        /// текущая нода - нода коммукационного контроллера
        /// </summary>
        protected bool isKsg = false;
        /// <summary>
        /// Показывать или нет всплывающие окна в команде
        /// </summary>
        private bool showMessageWindows = false;
        /// <summary>
        /// Идет повторная проверка домена по найденному адресу
        /// </summary>
        private bool queryDomainRetried = false;

        protected BaseProgrammCommand()
        {
            // Both constructors take the logger, data controller and adapter factory from the
            // ApplicationManager singleton. They also switch message windows on, overriding the
            // field's default of false.
            this.log = ApplicationManager.Instance.GetLogger();
            this.dc = ApplicationManager.Instance.GetDataController();
            this.nf = ApplicationManager.Instance.GetNetworkAdapter();
            // The flag is passed to log.Error calls throughout, where it controls whether an error
            // is also shown as a window.
            ShowMessageWindows = true;
        }

        protected BaseProgrammCommand(string key)
            : base(key)
        {
            this.log = ApplicationManager.Instance.GetLogger();
            this.dc = ApplicationManager.Instance.GetDataController();
            this.nf = ApplicationManager.Instance.GetNetworkAdapter();
            ShowMessageWindows = true;
        }

        #region Properties

        public override RunType GetRunType()
        {
            return RunType.ServerSide;
        }
        /// <summary>
        /// Перепрописать информацию о коммукационном контроллере
        /// </summary>
        public bool NeedResetKs
        {
            get { return this.needResetKs; }
        }

        /// <summary>
        /// Перепрописать информацию о ноде
        /// </summary>
        public bool NeedResetCurrentInfo
        {
            get { return this.needResetCurrentInfo; }
        }
        /// <summary>
        /// нода коммукационного контроллера
        /// </summary>
        public DeviceTreeNode KsNode
        {
            get { return this.ksNode; }
        }
        /// <summary>
        /// нода текущего устройства
        /// </summary>
        public DeviceTreeNode CurrNode
        {
            get { return this.currNode; }
        }
        /// <summary>
        /// нода сегмента
        /// </summary>
        public DeviceTreeNode SegmentNode
        {
            get { return this.segmentNode; }
        }
        /// <summary>
        /// адаптер через котороый взаимодействуем с нодой
        /// </summary>
        public IAdapter Adapter
        {
            get { return this.adapter; }
            // Callers may replace the adapter here. Any later PreCommandCheck with openAdapter
            // set, PreBuildSegmentCheck or SelectNetInterface overwrites it again.
            set { this.adapter = value; }
        }
        /// <summary>
        /// адрес текущей ноды
        /// </summary>
        public IAddres CurrentAddres
        {
            // Valid only after PreCommandCheck has set currInfo. Before that there is no device
            // info to read.
            get { return currInfo.Addres; }
        }

        #endregion

        #region Programm Procces

        /// <summary>
        /// Проверка необходимости перепрописывания адреса устройства
        /// </summary>
        /// <param name="node">нода</param>
        protected virtual bool NeedReinitialize(DeviceTreeNode node)
        {
            // Returns true as soon as one address has no factory number (NID) and false when all
            // have one. The multiple-address branch stops at the first gap: with three addresses
            // where the second lacks a NID, it checks two and returns true. A missing info block
            // or a null address throws instead of returning. The local currInfo hides the field of
            // the same name, so this check never changes the field.
            DeviceCustomInfo currInfo = node.Info as DeviceCustomInfo;
            if (currInfo == null)
            {
                log.Error("У ноды \"{0}\" не заполнена информация об устройстве", node.Text, this.ShowMessageWindows);
                // The plain Exception carries no message. PreCommandCheck and
                // PreCommandCheckWithInitialize catch System.Exception and only mark the result as
                // failed, so the log entry above is the only trace.
                throw new Exception();
            }

            IMultipleAddress mAdr = currInfo as IMultipleAddress;
            if( mAdr != null)
            {
                for (int i = 0; i < mAdr.GetCount(); i++)
                {
                    IAddres adr = mAdr.GetAddres(i);
                    if (adr == null)
                    {
                        log.Error(LocString.KeyToString("Invalid404"), node.Text, this.ShowMessageWindows);
                        throw new Exception();
                    }
                    else
                        if (adr.GetNID() == null)
                        {
                            log.Info("У ноды \"{0}\" отсутствует заводской номер", node.Text);
                            return true;
                        }
                }
            }
            else
            {
                // Single-address devices throw InvalidAddressException for a null address, while
                // the multiple-address loop above throws a plain Exception.
                if (currInfo.Addres == null)
                {
                    log.Error(LocString.KeyToString("Invalid404"), node.Text, this.ShowMessageWindows);
                    throw new InvalidAddressException();
                }
                if (currInfo.Addres.GetNID() == null)
                {
                    log.Info("У ноды \"{0}\" отсутствует заводской номер", node.Text);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Получить программу для устройства на основании его адреса
        /// </summary>
        /// <param name="info">адрес устройства</param>
        protected BaseProgrammer GetProgrammer(DeviceCustomInfo info)
        {
            log.Info("Идет поиск класса для работы с устройством");

            // The version is kept in the field for derived commands. GetVersion returns null when
            // the adapter gets no reply, and that aborts the lookup here.
            version = this.GetVersion(info);
           
            if (version == null)
            {
                this.log.Error(LocString.KeyToString("UndefinedVersionError"), true);
                return null;
            }
            log.Info("Версия устройства: {0}", version);
            log.Info("Идет поиск класса для работы с устройством");
            // The lookup uses the concrete info type together with the version string. A null
            // programmer is only logged and still returned, so callers must check for null.
            var pr = DevFactory.Instance.GetProgrammer(info.GetType(), version);
            if (pr == null)
            {
                String msg = String.Format(LocString.KeyToString("UnsupportedVersionError"), version);
                this.log.Error(msg);
            }
            return pr;
        }

        /// <summary>
        /// адаптер через котороый взаимодействуем с нодой
        /// </summary>
        private IAdapter GetAdapter()
        {
            log.Info("Get Network Interface");
            // The adapter name comes from the segment node's info. An empty name stops the method
            // before any adapter lookup, and PreCommandCheck turns the null result into a failed
            // check.
            string adapterName = ((DeviceCustomInfo)this.segmentNode.GetDeviceInfo()).AdapterName;
            if (string.IsNullOrEmpty(adapterName))
            {
                this.log.Error(LocString.KeyToString("NotSpecifiedSourceError"), this.ShowMessageWindows);
                return null;
            }
            Segment si = this.segmentNode.Info as Segment;
            // adapterNodeGuid is cleared before the lookup so that a value from an earlier call
            // cannot survive. PreCommandCheckWithInitialize compares it with CurrNode.Guid to skip
            // re-addressing the adapter's own node.
            this.adapterNode = this.dc.GetNode(this, si.GetAdapterNode());
            this.adapterNodeGuid = Guid.Empty;
            if (this.adapterNode != null)
            {
                this.adapterNodeGuid = this.adapterNode.Guid;
            }
            // The adapter instance is looked up by segment guid. The adapter name read above only
            // serves as a presence check.
            return ApplicationManager.Instance.GetAdapter(this.segmentNode.Guid);
        }

        /// <summary>
        /// Показывать или нет всплывающие окна в команде
        /// </summary>
        protected bool ShowMessageWindows
        {
            get { return showMessageWindows; }
            set { showMessageWindows = value; }
        }

        /// <summary>
        /// Метод проверки ноды перед выполнением операции
        /// </summary>
        /// <param name="guid">нода</param>
        protected CommandCheckResult PreCommandCheck(Guid guid)
        {
            // Defaults to opening the adapter, which also enables the controller domain query.
            return PreCommandCheck(guid, true);
        }

        /// <summary>
        /// Метод проверки ноды перед выполнением операции
        /// </summary>
        /// <param name="guid">нода</param>
        protected CommandCheckResult PreCommandCheck(Guid guid, bool openAdapter)
        {
            // The domain query follows openAdapter because QueryDomain needs an open adapter to
            // send its request.
            return PreCommandCheck(guid, openAdapter, openAdapter);
        }

        /// <summary>
        /// The checks run in a fixed order, and each one returns early with an error. Later steps
        /// read fields set by earlier ones: segmentNode is used in the controller error message and
        /// by GetAdapter.
        /// </summary>
        protected virtual CommandCheckResult PreCommandCheck(Guid guid, bool openAdapter, bool foundKsg)
        {
            CommandCheckResult result = new CommandCheckResult();
            try
            {
                this.currNode = this.dc.GetNode(this, guid) as DeviceTreeNode;
                if (this.currNode == null)
                {
                    result.Errors.Add(log.Error("InvalidNodeError", this.ShowMessageWindows, guid));
                    result.IsOk = false;
                    return result;
                }
                if (this.currNode.Info == null || !(this.currNode.Info is DeviceCustomInfo))
                {
                    result.Errors.Add(log.Error(LocString.KeyToString("InvalidNodeInfoError"), this.ShowMessageWindows));
                    result.IsOk = false;
                    return result;
                }
                // A partition number of -1 is rejected with the undefined-segment error before any
                // address is read.
                if (this.currNode.GetDeviceInfo().PartitionNumber == -1)
                {
                    result.Errors.Add(log.Error(LocString.KeyToString("UndefinedSegmentError"), this.ShowMessageWindows, this.currNode.Text));
                    result.IsOk = false;
                    return result;
                }
                this.currInfo = this.currNode.Info as LonDevice;
                if (this.currInfo.Addres == null)
                {
                    result.Errors.Add(log.Error(LocString.KeyToString("UndefinedAddressError"), this.ShowMessageWindows));
                    result.IsOk = false;
                    return result;
                }
                log.Info("У ноды \"{0}\" текущий адрес {1}", this.currNode.Text, this.Key);

                if (this.currNode.Segment == null)
                {
                    result.Errors.Add(log.Error(LocString.KeyToString("NotFoundSegmentInNodeError"), this.ShowMessageWindows));
                    result.IsOk = false;
                    return result;
                }
                // The segment node is taken as the tree parent, and GetAdapter reads the adapter
                // name from it. It must be set before the adapter is opened below.
                this.segmentNode = this.currNode.Parent as DeviceTreeNode;

                // The controller is resolved through the parent's guid, so every device in a
                // segment shares the same ksNode.
                this.ksNode = dc.GetSegmentControllerNode(this, this.currNode.ParentGuid);
                if (ksNode == null)
                {
                    result.Errors.Add(log.Error(LocString.KeyToString("NotFoundSegmentControllerError"), this.ShowMessageWindows, this.SegmentNode.Info.Number, (string.IsNullOrEmpty(this.SegmentNode.CustomName) ? string.Empty : string.Format(" ({0})", this.SegmentNode.CustomName))));
                    result.IsOk = false;
                    return result;
                }
                if (openAdapter)
                {
                    this.adapter = GetAdapter();
                    if (this.adapter == null)
                    {
                        result.Errors.Add(LocString.KeyToString("NotSpecifiedSourceError"));
                        result.IsOk = false;
                        return result;
                    }
                }
                // The domain query runs only when the controller already has a factory number.
                // Controllers without one are left to the reinitialization in
                // PreCommandCheckWithInitialize. QueryDomain signals a missing or moved controller
                // by throwing FoundKsgException.
                if (foundKsg && !NeedReinitialize(KsNode))
                {
                    QueryDomain((LonDevice)KsNode.Info);
                }
            }
            catch (FoundKsgException)
            {
                // This error is always shown as a window (true), whatever ShowMessageWindows says,
                // and names the controller node.
                log.Error(LocString.KeyToString("NewSegmenControllerError"), true, KsNode.Text);
                result.IsOk = false;
            }
            catch (BaseAdapterException ex)
            {
                log.Error(ex.Message, true);
                result.IsOk = false;
            }
            catch (System.Exception)
            {
                // Any other failure, including exceptions from NeedReinitialize that were already
                // logged, only fails the result without a further message.
                result.IsOk = false;
            }

            // The adapter and node are attached even when a check failed, so callers get whatever
            // was filled in before the failure.
            result.Adapter = adapter;
            result.Node = this.currNode;

            return result;
        }

        /// <summary>
        /// Метод проверки ноды перед выполнением операции
        /// </summary>
        protected virtual CommandCheckResult PreCommandCheckWithInitialize(Guid guid)
        {
            return PreCommandCheckWithInitialize(guid, true);
        }

        /// <summary>
        /// Метод проверки ноды перед выполнением операции
        /// </summary>
        protected CommandCheckResult PreCommandCheckWithInitialize(Guid guid, bool foundKSG)
        {
            // This path always opens the adapter. The foundKSG argument decides only whether the
            // controller's domain is queried.
            CommandCheckResult result = this.PreCommandCheck(guid, true, foundKSG);
            if (!result.IsOk)
                return result;

            try
            {
                // The flags and new addresses are reset on every call so that values from an
                // earlier run on the same instance do not leak into this one.
                this.needResetKs = false;
                this.needResetCurrentInfo = false;
                this.newKsAddres = null;
                this.newDeviceAddres = null;
                this.isKsg = false;

                
                // When the current node is the controller itself, only the controller branch below
                // can run.
                if(this.KsNode.Guid == this.CurrNode.Guid)
                {
                    this.isKsg = true;
                }

                // With all set to false, Reinitialize searches only for addresses without a
                // factory number. NeedReinitialize has just found at least one such address, so
                // the search has something to do.
                if (this.NeedReinitialize(this.KsNode))
                {
                    this.newKsAddres = this.Reinitialize(this.KsNode, false);
                    if (this.newKsAddres == null)
                    {
                        result.IsOk = false;
                        return result;
                    }
                    this.needResetKs = true;
                }

                // The current device is handled after the controller, so the controller gets its
                // address first. The device is skipped when it is the controller or the adapter's
                // own node.
                if (!isKsg && adapterNodeGuid != CurrNode.Guid && this.NeedReinitialize(this.CurrNode))
                {
                    this.newDeviceAddres = this.Reinitialize(this.CurrNode, false);
                    if (this.newDeviceAddres == null)
                    {
                        result.IsOk = false;
                        return result;
                    }
                    this.needResetCurrentInfo = true;
                }
            }
            catch (System.Exception)
            {
                // Exceptions from NeedReinitialize, such as a null address, and from the dialogs
                // end up here as a failed result.
                result.IsOk = false;
            }

            return result;
        }

        /// <summary>
        /// Проверка домена
        /// </summary>
        protected void QueryDomain(LonDevice info)
        {
            // The probe address is built from the device's factory number. For imported devices it
            // is replaced by the old stored address with its number set to 0.
            IMultipleAddress mAddr = info as IMultipleAddress;
            IAddres tempAddres = this.nf.CreateAddres(((DeviceCustomInfo)info), ((DeviceCustomInfo)info).Addres.GetNID() );
            if (info.WasImported)
            {
                tempAddres = info.OldAddres.ToIAddres();
                tempAddres.SetNumber(0); 
            }
            IAddres addres = this.Adapter.QueryDomain(tempAddres, 0);
            if (addres == null)
            {
                // Only multiple-address devices get one retry. The segment is asked which node
                // address answers, that address becomes the current one, and the query repeats.
                // The queryDomainRetried flag stops the recursion after one level. The finally
                // block clears the flag so that the next top-level call can retry again.
                if (mAddr != null && !this.queryDomainRetried)
                {
                    int foundNodeAddress = this.FindSegmentController();
                    if (foundNodeAddress == -1)
                    {
                        throw new FoundKsgException();
                    }
                    mAddr.SetCurrentAddresesNumber(foundNodeAddress);
                    this.queryDomainRetried = true;
                    try
                    {
                        this.QueryDomain(info);
                    }
                    finally
                    {
                        this.queryDomainRetried = false;
                    }
                    return;
                }
                throw new FoundKsgException();
            }
            // The reply is compared with the address the device is expected to have: the old
            // address for imported devices, the current address otherwise.
            IAddres currentAddres = ((DeviceCustomInfo)info).Addres;
            if (info.WasImported)
            {
                currentAddres = info.OldAddres;
            }
            int shortDomenAddress = addres.ShortDomenAddres;
            int segmentAddress = addres.SegmentAddres;
            int nodeAddress = addres.NodeAddres;
            // All three parts must match. For example, stored 1/2/5 against reply 1/2/7 throws for
            // a normal device, while an imported device accepts the reply.
            if (currentAddres.ShortDomenAddres != shortDomenAddress ||
                currentAddres.SegmentAddres != segmentAddress ||
                currentAddres.NodeAddres != nodeAddress)
            {
                if (!info.WasImported)
                {
                    throw new FoundKsgException();
                }
            }
        }


        private int FindSegmentController()
        {
            // A fixed command is sent to the segment's address, and the node address of whichever
            // device answers is taken. No reply, or a reply without an address, gives -1, which
            // QueryDomain turns into FoundKsgException.
            Core.BaseMessage msg = this.adapter.SetCommand(this.KsNode.Segment.GetDeviceInfo().Addres, 3, new byte[] { 1, 2, 3 }, 3);

            return (msg == null || msg.Address == null) ? -1 : msg.Address.NodeAddres;
        }

        /// <summary>
        /// Поиск устройства для перепрописывания его адреса
        /// </summary>
        protected IAddres Reinitialize(DeviceTreeNode node, bool all)
        {
            // For multiple-address devices, each address that qualifies (every address when all is
            // set, otherwise only those without a factory number) goes through the per-index
            // search. The first cancel aborts the whole search with null. Each found address is
            // stored back into the info. The return value is the last address found.
            IMultipleAddress mAdr = node.Info as IMultipleAddress;
            if (mAdr != null)
            {
                IAddres adr = null;
                for (int i = 0; i < mAdr.GetCount(); i++)
                {
                    if(all || (mAdr.GetAddres(i).GetNID() == null))
                    {
                        adr = this.Reinitialize(node, i);
                        if (adr == null)
                            return null;
                        mAdr.SetFoundAddres(i, adr);
                    }

                }
                return adr;
            }
            else
            {
                bool ignore = false;
                IAddres resultAddress;
                log.Info("Идет поиск для перепрописывания информации:");
                // The loop repeats the ID entry and the found-device dialogs until the user
                // confirms (OK returns the address), cancels (returns null) or chooses Ignore. Any
                // other result of the second dialog starts a new round.
                do
                {
                    using (EnterIDDialog idDialog = new EnterIDDialog(node, this.adapter))
                    {
                        if (idDialog.ShowDialog() == DialogResult.Cancel)
                        {
                            log.Info("Операция отменена");
                            return null;
                        }
                        resultAddress = idDialog.Address;
                    }
                    using (FoundDeviceDialog fDlg = new FoundDeviceDialog(node, resultAddress, this.adapter, false))
                    {
                        switch (fDlg.ShowDialog())
                        {
                            case DialogResult.OK:
                                return resultAddress;
                            case DialogResult.Cancel:
                                return null;
                            case DialogResult.Ignore:
                                ignore = true;
                                break;
                        }
                    }
                } while (!ignore);
                // Only the Ignore path reaches this point. It runs the Clear command for the node
                // with the entered address before returning that address.
                Clear clear = new Clear(string.Empty);
                clear.ProcessCommand(node.Guid, new AddressParams(resultAddress));

                return resultAddress;
            }
        }

        /// <summary>
        /// Поиск устройства для перепрописывания его адреса
        /// </summary>
        protected IAddres Reinitialize(DeviceTreeNode node, int index)
        {
            // The per-index search follows the same pattern as the single-address loop, passing
            // the index to both dialogs so they work on that one address.
            bool ignore = false;
            IAddres address;
            do
            {
                using (EnterIDDialog idDialog = new EnterIDDialog(node, this.adapter, index))
                {
                    if (idDialog.ShowDialog() == DialogResult.Cancel)
                    {
                        log.Info("Операция отменена");
                        return null;
                    }

                    address = idDialog.Address;
                }
                using (FoundDeviceDialog fDlg = new FoundDeviceDialog(node, address, this.adapter, index))
                {
                    switch (fDlg.ShowDialog())
                    {
                        case DialogResult.OK:
                            return address;
                        case DialogResult.Cancel:
                            return null;
                        case DialogResult.Ignore:
                            ignore = true;
                            break;
                    }
                }
            } while (!ignore);
            // As in the single-address case, Ignore leads to the Clear command with the address
            // the user entered.
            Clear clear = new Clear(string.Empty);
            clear.ProcessCommand(node.Guid, new AddressParams(address));
            return address;
        }

        /// <summary>
        /// Поиск устройства для перепрописывания его адреса
        /// </summary>
        protected IAddres ReinitializeFoClear(DeviceTreeNode node)
        {
            // Unlike Reinitialize, this variant never runs Clear and has no Ignore exit. Retry and
            // every other dialog result start a new round from the ID entry. Only OK or Cancel end
            // the loop.
            IAddres address, resultAddress;
            log.Info("Идет поиск для перепрописывания информации:");
            while (true)
            {
                using (EnterIDDialog idDialog = new EnterIDDialog(node, this.adapter))
                {
                    if (idDialog.ShowDialog() == DialogResult.Cancel)
                    {
                        log.Info("Операция отменена");
                        return null;
                    }
                    address = idDialog.Address;
                }
                using (FoundDeviceDialog fDlg = new FoundDeviceDialog(node, address, this.adapter, true))
                {
                    switch (fDlg.ShowDialog())
                    {
                        case DialogResult.OK:
                            {
                                resultAddress = address;
                                // This break leaves only the switch. The break after the using
                                // block then ends the while loop.
                                break;
                            }
                        case DialogResult.Cancel:
                            {
                                resultAddress = null;
                                break;
                            }
                        case DialogResult.Retry:
                            {
                                // Here continue applies to the while loop. The using block still
                                // disposes the dialog before the next round.
                                continue;
                            }
                        default:
                            {
                                continue;
                            }
                    }
                }
                break;
            }
            return resultAddress;
        }

        /// <summary>
        /// Поиск устройства для перепрописывания его адреса
        /// </summary>
        protected IAddres ShortReinitialize(DeviceTreeNode node)
        {
            // The interface's segment address is switched to 0xFF while the ID dialog runs and set
            // back to the segment number afterwards. A cancel returns null.
            SegmentTreeNode segment = node.Segment;
            SetNetInterfaceAddres(segment.Info, true);
            IAddres resultAddress = null;
            using (EnterIDDialog idDialog = new EnterIDDialog(segment, this.adapter, node))
            {
                if (idDialog.ShowDialog() == DialogResult.Cancel)
                {
                    log.Info("Операция отменена");
                }
                else
                resultAddress = idDialog.Address;

            }
            SetNetInterfaceAddres(segment.Info, false);
            return resultAddress;
        }

        /// <summary>
        /// Установить адрес интерфейса
        /// </summary>
        /// <param name="segmentInfo">адрес интерфейса</param>
        /// <param name="mode">true - установить в адресе признак работы с типом устройст
        /// false - установить в адреса реально значение</param>
        protected void SetNetInterfaceAddres(BaseCustomInfo segmentInfo, bool mode)
        {
            // With mode set, the segment part becomes 0xFF. Otherwise it becomes the segment
            // number cast to a byte, so segment 3 gives 3. The changed address is then written
            // back to the adapter.
            IAddres address = adapter.GetAddress();
            if (mode)
            {
                address.SegmentAddres = 0xFF;
            }
            else
            {
                address.SegmentAddres = (byte)segmentInfo.Number;
            }
            adapter.SetAddress(address);
        }

        /// <summary>
        /// A null adapter address returns false. An address whose segment is 0xFF (the value
        /// ShortReinitialize writes) is left unchanged and returns true.
        /// </summary>
        protected bool SetNetInterfaceAddres(int segmentNumber)
        {
            IAddres address = this.Adapter.GetAddress();
            if (address == null)
                return false;
            if (address.SegmentAddres == 0xFF)
                return true;
            if (address.SegmentAddres != segmentNumber)
            {
                address.SegmentAddres = (byte)segmentNumber;
                // Node addresses 1 to 126 are probed in turn, and the adapter takes the first one
                // where FindDevice finds nobody. For example, on segment 2 with nodes 1 and 2
                // answering, the adapter moves to segment 2, node 3. If every node answers, no
                // address is set but the method still returns true.
                for (byte i = 1; i < 0x7F; i++)
                {
                    address.NodeAddres = i;
                    IAddres resAdr = this.Adapter.FindDevice(address);
                    if (resAdr == null)
                    {
                        this.Adapter.SetAddress(address);
                        break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Проверка перед выполнением команд сборки
        /// </summary>
        /// <param name="guid">нода</param>
        protected bool PreBuildSegmentCheck(Guid guid)
        {
            // This check is the lighter variant used by build commands. It sets only currNode,
            // adapterNode, adapterNodeGuid and the adapter, leaving segmentNode and ksNode as they
            // were. It reads the adapter name from the current node's own info rather than from
            // the segment.
            Core.DeviceTypes.Segment segment;
            this.currNode = this.dc.GetNode(this, guid) as DeviceTreeNode;
            if (this.currNode == null)
            {
                this.log.Error(LocString.KeyToString("InvalidNodeError"), this.ShowMessageWindows);
                return false;
            }
            segment = ((CustomTreeNode)this.currNode.Segment).Info as Segment;
            adapterNode = dc.GetNode(this, segment.GetAdapterNode());
            if (this.adapterNode == null)
            {
                log.Error(LocString.KeyToString("NotSpecifiedSourceError"), this.ShowMessageWindows);
                return false;
            }
            log.Info("Get Network Interface");
            string adapterName = ((DeviceCustomInfo)this.currNode.GetDeviceInfo()).AdapterName;
            if (string.IsNullOrEmpty(adapterName))
            {
                this.log.Error(LocString.KeyToString("NotSpecifiedSourceError"), this.ShowMessageWindows);
                return false;
            }
            this.adapterNodeGuid = adapterNode.Guid;
            log.Info("Get Network Interface {0}", adapterName);
            this.adapter = ApplicationManager.Instance.GetAdapter(this.currNode.SegmentGuid);
            if (this.adapter == null)
            {
                // A missing adapter returns false here without logging anything.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Выбор сетевого интерфейса
        /// </summary>
        protected bool SelectNetInterface()
        {
            string adapterName = string.Empty;
            string networkAdapterName = string.Empty;
            // If the dialog is cancelled, adapterName stays empty and the method returns false
            // without touching Adapter.
            using (SystemAddresFormLocal dlg = new SystemAddresFormLocal(string.Empty))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    adapterName = dlg.AdapterName;
                    networkAdapterName = "Engine.Adapters.";
                }
            }
            if (string.IsNullOrEmpty(adapterName))
                return false;
            // On OK, the adapter is created from a fixed namespace prefix and the name the user
            // chose, and it replaces any adapter opened earlier.
            this.Adapter = ApplicationManager.Instance.GetAdapter(networkAdapterName, adapterName, null);
            return (this.Adapter != null);
        }
        #endregion

        #region Utillts

        /// <summary>
        /// Получить версию программы на устройстве
        /// </summary>
        /// <param name="info">адрес на устройстве</param>
        /// <returns>Имя версии программы</returns>
        private string GetVersion(DeviceCustomInfo info)
        {
            if (info == null)
            {
                return null;
            }
            // Reads the device's RAM through the adapter at the device's current address. No reply
            // or no data gives null, which GetProgrammer reports as an undefined version.
            Core.BaseMessage msg = adapter.ReadRAM(info.Addres, 2, 0);
            if (msg == null || msg.Data == null)
            {
                return null;
            }
            // The low 5 bits of the first byte give the section and the top 3 bits give the
            // revision. For example, data {0x45, 7} gives section 5 and revision 2, and with a
            // description key "X" the version is "X.7".
            byte section = (byte)(msg.Data[0] & 31);
            byte revision = (byte)((msg.Data[0] >> 5) & 7);
            DeviceDescription source = ApplicationManager.Instance.GetDevicesCollection().GetDeviceDescription(section, revision);
            if (source != null)
            {
                return string.Format("{0}.{1}", source.Key, msg.Data[1]);
            }
            else
            {
                // An unknown section or revision still yields a non-null fixed label, so
                // GetProgrammer goes on to the factory lookup with this label.
                return "Разработка";
            }
        }
        #endregion

        /// <summary>
        /// These commands take no extra parameters, so an empty parameter set is returned.
        /// </summary>
        public override global::Core.Commands.Params.BaseParams GetParametrs()
        {
            return new global::Core.Commands.Params.BaseParams();
        }
    }
}
