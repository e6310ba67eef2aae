/*
 * Tracks the connection state of each reading segment and turns hardware-server events into
 * per-segment and system-wide state changes for subscribers. The constructor subscribes to
 * data-model notifications and then registers the instance with the hardware event manager. Those
 * notifications refill readingSegments from the current user's segments when new data loads, and
 * add or remove entries as segment nodes come and go. Incoming events pass through NewEvent or
 * NewEvents to ProcessEvent, which filters them by server, hardware and key state and hands the
 * changes to SetNewState. SetNewState mutates the stored SegmentState and notifies
 * ChangeSegmentState through an overridable hook. Separately, ReadObjectStatus reads a five-byte
 * state record through the segment's adapter and builds a state vector from it by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Core.Common;
using Core.DeviceTypes;
using Core.Events;
using Core.Managment;
using Core.tree;
using DataManager;
using DataManager.Events;
using Localization;
using Engine.Guardant;
using Core;
using Core.Programmers;
using Telvanor.Configuration;
using Core.Commands;

namespace Engine
{
    public class BaseListenerManager : HWEventSweeperBase
    {
        /// <summary>
        /// Starts as KeyNotFound, so GetGuardantKeyState and the GuardantKeyState property report
        /// the key as missing until a GuardantKeyFound event arrives. In this class it is written
        /// only through SetGuardantKeyState, which raises ChangeGuardantKeyState on a real change.
        /// </summary>
        protected GuardantKeyState guardantKeyState = GuardantKeyState.KeyNotFound;
        /// <summary>
        /// Флаг соединения с сервером системы.
        /// Не Flase если все считывающие сегменты имеют соединения с сервером системы.
        /// Не True если одно или несколько считывающих сегментов не имеют соединения с сервером системы.
        /// </summary>
        private bool systemServerConnection = false;
        /// <summary>
        /// Protected so derived managers lock on the same object. C# lock is reentrant, so code
        /// already holding it in ProcessEvent can call GetSegmentState or other locked methods on
        /// the same thread without deadlocking.
        /// </summary>
        protected readonly object lockObj = new object();

        /// <summary>
        /// Maps each segment GUID to its live SegmentState. SetNewState and SystemServerDisconnect
        /// change these objects in place, so a reference handed out earlier reflects later updates.
        /// AddReadingSegment, StopReadingSegment and ListenerManager_DataNew replace entries with
        /// new objects instead.
        /// </summary>
        protected readonly Dictionary<Guid, SegmentState> readingSegments = new Dictionary<Guid, SegmentState>(); //(Guid SegmentGuid)

        public BaseListenerManager()
        {
            // The data model must exist before construction. The three handlers subscribed here
            // are removed again in Dispose, and registration with the hardware event manager comes
            // last, after all subscriptions.
            var dataModel = ApplicationManager.Instance.GetDataModel();
            if (dataModel == null)
            {
                // Construction fails here before any subscription is made, so a failed constructor
                // leaves no handler attached to the data model.
                throw new NullReferenceException(LocString.KeyToString("TextDataModelIsNotInitialized"));
            }
            dataModel.DataNew += dataModel_DataNew;
            dataModel.NodeAdd += dataModel_NodeAdd;
            dataModel.BeforeNodeDelete += dataModel_BeforeNodeDelete;

            RegisterInHWEventManager(ApplicationManager.Instance.GetHardwareEventManager());
        }

        #region Events

        /// <summary>
        /// Происходит после того как сегмент был добавлен в кожлекцию считывающих сегментов.
        /// </summary>
        public event Action<Guid> AfterAddReadingSegment;
        /// <summary>
        /// Происходит при удалении сегмента из коллекции считывающих сегментов.
        /// </summary>
        public event Action<Guid> OnRemoveReadingSegment;
        /// <summary>
        /// Происходит при очистке коллекции считывающих сегментов.
        /// </summary>
        public event Action OnClear;
        /// <summary>
        /// Операция изменения состояния сегмента.
        /// </summary>
        public event Action<Guid, SegmentState> ChangeSegmentState;
        /// <summary>
        /// Операция изменения состояния системы.
        /// </summary>
         public event Action ChangeSystemState;

        /// <summary>
        /// Overridable hook between SetNewState and subscribers. The base version ignores
        /// internalEvent and needSenedEvent and always raises ChangeSegmentState, even when
        /// SetNewState reports that nothing changed.
        /// </summary>
        protected virtual void RaiseChangeSegmentState(Guid segmentGuid, SegmentState state, InternalEvent internalEvent, bool needSenedEvent)
        {
            OnChangeSegmentState(segmentGuid, state, internalEvent);
        }

        protected void OnChangeSegmentState(Guid segmentGuid, SegmentState state, InternalEvent internalEvent)
        {
            if (ChangeSegmentState != null)
            {
                ChangeSegmentState(segmentGuid, state);
            }
        }

        /// <summary>
        /// Same pattern for system-wide changes: the base version drops the triggering event and
        /// only notifies ChangeSystemState subscribers.
        /// </summary>
        protected virtual void RaiseChangeSystemState(InternalEvent internalEvent)
        {
            OnChangeSystemState();
        }

        protected void OnChangeSystemState()
        {
            if (ChangeSystemState != null)
            {
                ChangeSystemState();
            }
        }
        #endregion // EndEvents

        #region MethodsSegments

        /// <summary>
        /// Возвращает состояние геошлейфа по идентификатору сегмента.
        /// </summary>
        /// <param name="segmentGuid">Идентификатор сегмента, состояние которого необходимо получить.</param>
        /// <returns>Обьект класса SegmentState, содержащий информацию о состоянии сегмента. Если сегмент не найден в списке возвращает null.</returns>
        public SegmentState GetSegmentState(Guid segmentGuid)
        {
            // Returns the stored instance itself, so the caller sees later in-place updates made
            // by SetNewState. An unknown GUID yields null.
            lock (lockObj)
            {
                if (!readingSegments.ContainsKey(segmentGuid))
                {
                    return null;
                }
                return readingSegments[segmentGuid];
            }
        }

        public List<ExchangeSegmentState> GetSegmentStates()
        {
            // The projection runs inside the lock, so the returned list reflects the set of
            // segments at one moment even while other threads add or remove entries.
            lock (lockObj)
            {
                return readingSegments.Select(Selector).ToList();
            }
        }

        private static ExchangeSegmentState Selector(KeyValuePair<Guid, SegmentState> k)
        {
            return new ExchangeSegmentState(k.Key, k.Value);
        }

        /// <summary>
        /// При добавлении сегмента в кожлекцию считывающих сегментов вызывает событие AfterAddReadingSegment.
        /// </summary>
        /// <param name="segmentGuid">Идентификатор сегмента.</param>
        protected void OnAfterAddReadingSegment(Guid segmentGuid)
        {
            if (AfterAddReadingSegment != null)
            {
                AfterAddReadingSegment(segmentGuid);
            }
        }

        /// <summary>
        /// Добавляет сегмент в коллекцию считывающих сегментов.
        /// </summary>
        /// <param name="segmentGuid">Идентификатор сегмента.</param>
        public virtual void AddReadingSegment(Guid segmentGuid)
        {
            lock (lockObj)
            {
                // The indexer assignment replaces any existing entry, so adding a GUID that is
                // already present resets its state instead of throwing. AfterAddReadingSegment is
                // raised only after the lock is released.
                readingSegments[segmentGuid] = new SegmentState(true, false);
            }
            OnAfterAddReadingSegment(segmentGuid);
        }

        /// <summary>
        /// Удаляет сегмент из коллекции считывающих сегментов.
        /// </summary>
        /// <param name="segmentGuid">Идентификатор сегмента.</param>
        protected virtual void RemoveReadingSegment(Guid segmentGuid)
        {
            // An unknown GUID returns silently without raising OnRemoveReadingSegment. The event
            // is raised outside the lock, after the entry is gone.
            lock (lockObj)
            {
                if (!readingSegments.ContainsKey(segmentGuid))
                {
                    return;
                }
                readingSegments.Remove(segmentGuid);
            }
            if (OnRemoveReadingSegment != null)
            {
                OnRemoveReadingSegment(segmentGuid);
            }
        }

        /// <summary>
        /// Отметка, что последним было принято сообщение пропуска связи по заданному сегменту.
        /// </summary>
        /// <param name="segmentGuid">Идентификатор сегмента.</param>
        public virtual void StopReadingSegment(Guid segmentGuid)
        {
            // Unlike RemoveReadingSegment, the entry is kept and replaced by a fresh
            // SegmentState(false, false). Subscribers then receive ChangeSegmentState with that
            // new object and afterwards OnRemoveReadingSegment, although the GUID remains in the
            // dictionary and in GetItems.
            lock (lockObj)
            {
                if (!readingSegments.ContainsKey(segmentGuid))
                {
                    return;
                }
                readingSegments[segmentGuid] = new SegmentState(false, false);
            }

            OnChangeSegmentState(segmentGuid, readingSegments[segmentGuid], null);
            if (OnRemoveReadingSegment != null)
            {
                OnRemoveReadingSegment(segmentGuid);
            }
        }

        /// <summary>
        /// Очищает коллекцию считывающих сегментов.
        /// </summary>
        public void Clear()
        {
            // OnClear is raised after the lock is released, so a handler that takes lockObj does
            // not run inside this method's lock.
            lock (lockObj)
            {
                readingSegments.Clear();
            }
            if (OnClear != null)
            {
                OnClear();
            }
        }

        /// <summary>
        /// Возвращает коллекцию считывающих сегментов.
        /// </summary>
        public IEnumerable<Guid> GetItems()
        {
            // ToArray copies the keys while the lock is held, so callers can enumerate the result
            // while other threads change the dictionary.
            lock (lockObj)
            {
                return readingSegments.Keys.ToArray();
            }
        }
        #endregion

        /// <summary>
        /// Вызывается при загрузке новых данных.
        /// </summary>
        private void dataModel_DataNew(object sender, DataEvent e)
        {
            // InvokeRequired is always false in this class, so the handler runs directly on the
            // raising thread. The Invoke branch only runs in a derived class that overrides
            // InvokeRequired, and that class must also override Invoke, because the base Invoke
            // here throws NotSupportedException.
            if (InvokeRequired)
            {
                Invoke(new Action<object, DataEvent>(ListenerManager_DataNew), new[] {sender, e});
                return;
            }

            ListenerManager_DataNew(sender, e);
        }

        /// <summary>
        /// Вызывается при добавлении новых устройств в коллекцию слежения.
        /// </summary>
        private void dataModel_NodeAdd(object sender, DataNodesAddEvent e)
        {
            // Same dispatch as dataModel_DataNew: the direct call runs here because InvokeRequired
            // returns false.
            if (InvokeRequired)
            {
                Invoke(new Action<object, DataNodesAddEvent>(AddSegmentNodes), new[] {sender, e});
                return;
            }

            AddSegmentNodes(sender, e);
        }

        /// <summary>
        /// Добавляет добавленные сегменты в коллекцию считывающих сегментов.
        /// </summary>
        private void AddSegmentNodes(object sender, DataNodesAddEvent e)
        {
            // Only nodes whose Info has exactly the SegmentTreeNode type pass. The types are
            // compared with ==, so a subclass does not match. Each added GUID is looked up again
            // through the data controller, and each match raises its own AfterAddReadingSegment.
            DataController dataController = ApplicationManager.Instance.GetDataController();

            foreach (var node in e.Guids.Where(t => typeof (SegmentTreeNode) == dataController.GetNode(this, t.NodeGuid).Info.GetType()))
            {
                AddReadingSegment(node.NodeGuid);
            }
        }

        /// <summary>
        /// Вызывается перед удалением устройств из коллекции слежения.
        /// </summary>
        private void dataModel_BeforeNodeDelete(object sender, DataNodesDeleteEvent e)
        {
            // Runs before the nodes leave the data model, so the dictionary entries are removed
            // while the nodes still exist.
            if (InvokeRequired)
            {
                Invoke(new Action<object, DataNodesDeleteEvent>(RemoveSegmentNodes), new[] {sender, e});
                return;
            }

            RemoveSegmentNodes(sender, e);
        }

        /// <summary>
        /// Удаляет удаляемые сегменты из коллекции считывающих сегментов.
        /// </summary>
        private void RemoveSegmentNodes(object sender, DataNodesDeleteEvent e)
        {
            // The deletion event already carries each node's type, so no lookup is needed.
            // Non-segment nodes are skipped, and segments that are not tracked are ignored by
            // RemoveReadingSegment.
            foreach (var node in e.Guids)
            {
                if (node.Type != typeof (SegmentTreeNode))
                {
                    continue;
                }
                RemoveReadingSegment(node.Guid);
            }
        }

        protected virtual void ListenerManager_DataNew(object sender, DataEvent e)
        {
            // Replaces the whole set with the current user's segments, each starting as
            // SegmentState(false, false), without raising OnClear or AfterAddReadingSegment.
            // Dictionary.Add throws ArgumentException if GetSegmentsForUser yields the same GUID
            // twice.
            lock (lockObj)
            {
                DataController dataController = ApplicationManager.Instance.GetDataController();

                readingSegments.Clear();

                foreach (var node in dataController.GetSegmentsForUser(this, Configuration.Instance.CurrentUser.GetUserGuid()))
                {
                    readingSegments.Add(node, new SegmentState(false, false));
                }
            }
        }

        /// <summary>
        /// Определяет состояние связи с сервером системы. 
        /// Не Flase если все считывающие сегменты имеют соединения с сервером системы.
        /// Не True если одно или несколько считывающих сегментов не имеют соединения с сервером системы.
        /// </summary>
        /// <returns>Состояние связи с сервером системы.</returns>
        public virtual bool GetSystemServerConnection()
        {
           
            // The flag starts false, so ProcessEvent drops every event type outside its gate list
            // until a Connect, Initialize or SystemServerCommunicationRestore event sets it.
            // SystemServerDisconnect and a SystemServerCommunicationError event set it back to
            // false. It is read here without taking the lock.
            return systemServerConnection;
        }

        /// <summary>
        /// Определяет состояние ключа Guardant.
        /// </summary>
        /// <returns>Состояние ключа Guardan.</returns>
        public GuardantKeyState GetGuardantKeyState()
        {
            
            // Returns the field directly; the GuardantKeyState property getter returns the same
            // value.
            return guardantKeyState;
        }

        /// <summary>
        /// Определяет состояние кода линий связи
        /// </summary>
        /// <returns>Состояние кода линий связи</returns>
        public ICollection<Guid> GetSystemConnectionState()
        {
            // Collects the segments that share the worst state, ranked as ConnectionError first,
            // then not started, then started with ConnectionWarning, then started without
            // warnings. The first element of the list always represents the current worst group. A
            // segment from a worse group clears the list and starts it again, one from the same
            // group joins it, and one from a better group is skipped. An empty dictionary gives an
            // empty list.
            var connectedSegments = new List<Guid>();
            lock (lockObj)
            {
                foreach (var segment in readingSegments)
                {
                    // The first segment seeds the list whatever its state, so it becomes the
                    // reference for the next comparisons.
                    if (!connectedSegments.ListAny())
                    {
                        connectedSegments.Add(segment.Key);
                        continue;
                    }

                    // ConnectionError is tested before IsStarted, so a stopped segment with an
                    // error counts as an error. It clears the list only if the current head is not
                    // already in error.
                    if (segment.Value.ConnectionError)
                    {
                        if (!readingSegments[connectedSegments.First()].ConnectionError)
                        {
                            connectedSegments.Clear();
                        }
                        connectedSegments.Add(segment.Key);
                        continue;
                    }

                    // Example: A is started without a warning, then B is not started, then C has
                    // ConnectionError. A seeds the list, B clears it because A is started, and C
                    // clears it because B has no error, leaving [C]. When the head is in error, a
                    // stopped segment is dropped.
                    if (!segment.Value.IsStarted)
                    {
                        if (!readingSegments[connectedSegments.First()].ConnectionError)
                        {
                            if (readingSegments[connectedSegments.First()].IsStarted)
                            {
                                connectedSegments.Clear();
                            }
                            connectedSegments.Add(segment.Key);
                        }
                        continue;
                    }

                    // A started segment with a warning replaces a list of warning-free started
                    // segments and joins an existing warning group. It is ignored when the head is
                    // stopped or in error. The IsStarted test here always holds, since stopped
                    // segments were handled above.
                    if (segment.Value.IsStarted && segment.Value.ConnectionWarning)
                    {
                        if (readingSegments[connectedSegments.First()].IsStarted && !readingSegments[connectedSegments.First()].ConnectionError)
                        {
                            if (!readingSegments[connectedSegments.First()].ConnectionWarning)
                            {
                                connectedSegments.Clear();
                            }
                            connectedSegments.Add(segment.Key);
                        }
                        continue;
                    }

                    // если сегмент активен и предыдущий сегмент активен, добавляем
                    // т.е. данные сегменты имеют статус success и мы их добавляем 
                    if (segment.Value.IsStarted && readingSegments[connectedSegments.First()].IsStarted && !readingSegments[connectedSegments.First()].ConnectionError && !readingSegments[connectedSegments.First()].ConnectionWarning)
                    {
                        connectedSegments.Add(segment.Key);
                        continue;
                    }
                }
            }
            // The list is built fresh on each call, so the caller owns it. The ranking of the
            // current group is always read back from readingSegments through the list's head.
            return connectedSegments;
        }

        #region StateVector
        /// <summary>
        /// Возвращает тип состояния прибора
        /// </summary>
        /// <param name="deviceGuid">GUID прибора</param>
        /// <returns>Тип состояния прибора</returns>
        private Type GetStateVectorType(Guid deviceGuid)
        {
            // The device's own management interface wins when it supplies a non-null
            // StateVectorType. Otherwise the default type of the device's system node is used, and
            // null is returned when that node's Info is not a Core.DeviceTypes.System.
            DataController dataController = ApplicationManager.Instance.GetDataController();
            var node = dataController.GetNode(this, deviceGuid);
            var managmentInterface = node.Info.GetManagmentInterface();

            if (managmentInterface != null)
            {
                var stateVectorType = managmentInterface.StateVectorType();
                if (stateVectorType != null)
                {
                    return stateVectorType;
                }
            }

            // node.System is cast directly, while its Info goes through as, so only a non-System
            // Info leads to the null result.
            var deviceType = ((CustomTreeNode)node.System).Info as Core.DeviceTypes.System;
            if (deviceType == null)
            {
                return null;
            }

            return deviceType.GetDefaultStateVectorType();
        }

        /// <summary>
        /// Создаёт обьект состояния из массива байт входящего сообщения
        /// </summary>
        /// <param name="deviceGuid">GUID прибора, которому принадлежит состояние</param>
        /// <param name="message">Входящее сообщение с состоянием</param>
        /// <returns>СОздаваемый обьект состояния</returns>
        private BaseStateVector CreateStateVector(Guid deviceGuid, BaseMessage message)
        {
            // Constructors are tried in order of preference: one taking the raw bytes and the
            // device GUID, then one taking the bytes alone. If the type declares neither as
            // public, null is returned and ReadObjectStatus reports NoProcessResult.
            Type stateVectorType = GetStateVectorType(deviceGuid);

            ConstructorInfo constructor = stateVectorType.GetConstructor(
                    BindingFlags.CreateInstance
                    | BindingFlags.Public
                    | BindingFlags.Instance,
                    null,
                    new[]
                        {
                            typeof (Byte[]),
                            typeof (Guid)
                        },
                    null);
            if (constructor != null)
            {
                // message.Data is passed as the byte array. The cast throws InvalidCastException
                // when the created type does not derive from BaseStateVector.
                return (BaseStateVector) constructor.Invoke(new object[] {message.Data, deviceGuid});
            }

            constructor = stateVectorType.GetConstructor(
                    BindingFlags.CreateInstance
                    | BindingFlags.Public
                    | BindingFlags.Instance,
                    null,
                    new[]
                        {
                            typeof (Byte[])
                        },
                    null);
            if (constructor != null)
            {
                return (BaseStateVector) constructor.Invoke(new object[] {message.Data});
            }

            return null;
        }

        #endregion //StateVector

        #region Address
        /// <summary>
        /// Возвращает адрес прибора, при условии что адреса прибора нет - для многоадресных
        /// </summary>
        /// <param name="addre">Адрес текущей области</param>
        /// <param name="nodeGuid">GUID прибора</param>
        /// <returns>Адрес прибра</returns>
        private IAddres GetAddres(int addre, Guid nodeGuid)
        {
            // A node that is not a DeviceTreeNode, and a device without info or a primary address,
            // both end in a plain Exception. ReadObjectStatus calls this outside its try block, so
            // that exception reaches its caller.
            DataController dataController = ApplicationManager.Instance.GetDataController();
            var node = dataController.GetNode(this, nodeGuid) as DeviceTreeNode;

            if (node == null)
            {
                throw new Exception(/*ошибка в данных*/);
            }

            if (node.GetDeviceInfo() == null || node.GetDeviceInfo().Addres == null)
            {
                throw new Exception(/*ошибка в данных*/);
            }

            // For a multi-address device, indexes 0 to GetCount()-1 are scanned and the first
            // non-null item whose GetNumber equals addre is returned. Example: with numbers 2, 0,
            // 5 and addre 0, the item at index 1 is returned. Without a match, or for a
            // single-address device, the primary Addres is used.
            var multiAddres = node.GetDeviceInfo() as IMultipleAddress;
            if (multiAddres != null)
            {
                for (int i = 0; i < multiAddres.GetCount(); i++)
                {
                    var multiAddressItem = multiAddres.GetAddres(i);
                    if (multiAddressItem != null && multiAddressItem.GetNumber() == addre)
                    {
                        return multiAddressItem;
                    }
                }
            }
            return node.GetDeviceInfo().Addres;
        }

        #endregion //Addres

        #region ReadData
        /// <summary>
        /// Читает данные с прибора
        /// </summary>
        /// <param name="addres">Ардес прибора</param>
        /// <param name="typeMapType">Тип памяти</param>
        /// <param name="segmentGuid">GUID сегмента</param>
        /// <param name="sizeBytes">Размер читаемых данных в байтах</param>
        /// <param name="offset">Смещение в памяти, откуда читаются данные</param>
        /// <returns>Сообщение о данных с прибра</returns>
        private BaseMessage Read(IAddres addres, DataMapType typeMapType, Guid segmentGuid, int sizeBytes, int offset)
        {
            // IntRAM and Bshes9 share the ReadRAM path; Flash and every other map type read
            // through ReadExtRAM. The adapter is resolved on each call from the segment GUID.
            switch (typeMapType)
            {
                case DataMapType.IntRAM:
                case DataMapType.Bshes9:
                    return ApplicationManager.Instance.GetAdapter(segmentGuid).ReadRAM(addres, sizeBytes, offset);
                case DataMapType.Flash:
                    return ApplicationManager.Instance.GetAdapter(segmentGuid).ReadExtRAM(addres, sizeBytes, offset);
                default:
                    return ApplicationManager.Instance.GetAdapter(segmentGuid).ReadExtRAM(addres, sizeBytes, offset);
            }
        }

        #endregion ReadData

        /// <summary>
        /// Читает состояние с прибора
        /// </summary>
        /// <param name="nodeGuid">GUID прибора</param>
        /// <returns>Состояние прибора</returns>
        public CommandResult ReadObjectStatus(Guid nodeGuid)
        {
            // Defaults are the segment controller's address for sub-address number 0, offset 0,
            // the node's TableID and the Flash memory map. A node implementing IStateVectorAddress
            // with a specific address replaces all four.
            IAddres addres = null;
            int absoluteOffset = 0;
            int tableId = 0;
            DataMapType dataMapType = DataMapType.Flash;

            DataController dataController = ApplicationManager.Instance.GetDataController();
            var node = dataController.GetNode(this, nodeGuid) as CustomTreeNode;

            if (node != null)
            {
                // The read targets the segment's controller node rather than nodeGuid itself.
                CustomTreeNode controllerNode = dataController.GetSegmentControllerNode(this, node.SegmentGuid);
                addres = GetAddres(0, controllerNode.Guid);
                tableId = node.Info.TableID;
                var setvaVectorAddres = node.Info as IStateVectorAddress;
                if (setvaVectorAddres != null && setvaVectorAddres.HaveSpecificAddress())
                {
                    addres = setvaVectorAddres.GetStateVectorAddress();
                    absoluteOffset = setvaVectorAddres.GetStateVectorOffset();

                    tableId = setvaVectorAddres.GetStateVectorID();
                    dataMapType = setvaVectorAddres.GetDataMapType();
                }
            }

            // Short-circuit order matters: node is tested for null before node.Info is read. A
            // node numbered -1, or a negative table ID, yields NoProcessResult without touching
            // the adapter.
            if (node == null || node.Info.Number == -1 || tableId < 0)
            {
                return new NoProcessResult();
            }
            BaseMessage message;
            try
            {
                // Records are 5 bytes each, so record tableId starts at absoluteOffset + tableId *
                // 5. For example, tableId 3 with absoluteOffset 100 reads bytes 115 to 119.
                message = Read(addres, dataMapType, node.SegmentGuid, 5, absoluteOffset + tableId * 5);
            }
            catch(Exception e)
            {
                // Adapter failures are logged and turned into AdapterExceptionStateVector, so
                // callers can tell a failed exchange apart from NoProcessResult.
                ApplicationManager.Instance.GetLogger().Error("ошибка запроса состояния", e);
                return new AdapterExceptionStateVector();
            }

            if (message == null)
            {
                return new NoProcessResult();
            }
            var state = CreateStateVector(nodeGuid, message);
            // A null message and a type with no usable constructor both give NoProcessResult;
            // otherwise the state vector itself is the CommandResult.
            return state != null
                       ? (CommandResult)state
                       : new NoProcessResult();
        }

        #region StateChange

        /// <summary>
        /// Состояние ключа Guardant.
        /// </summary>
        public GuardantKeyState GuardantKeyState
        {
            // Assignments go through SetGuardantKeyState, so writing the current value raises no
            // notification, and a derived class can intercept changes by overriding that method.
            set { SetGuardantKeyState(value); }
            get { return guardantKeyState; }
        }

        protected void SystemServerDisconnect()
        {
            // The flag is cleared before the lock is taken. Each tracked segment then gets both
            // ConnectionError and SystemServerError set, unlike the SystemServerCommunicationError
            // event in ProcessEvent, which sets only SystemServerError. ChangeSystemState is
            // raised after the lock is released, and no per-segment ChangeSegmentState is raised.
            systemServerConnection = false;
            lock (lockObj)
            {
                foreach (var readingSegment in readingSegments.Values)
                {
                    readingSegment.ConnectionError = true;
                    readingSegment.SystemServerError = true;
                }
            }
            OnChangeSystemState();
        }

        /// <summary>
        /// Устанавливает значение состояния ключа Guardant.
        /// </summary>
        /// <param name="value">Значение состояния ключа Guardant.</param>
        protected virtual void SetGuardantKeyState(GuardantKeyState value)
        {
            // Equal values return early, so ChangeGuardantKeyState fires only on an actual
            // transition.
            if (guardantKeyState == value)
            {
                return;
            }

            guardantKeyState = value;
            OnChangeGuardantKeyState();
        }

        public void OnChangeGuardantKeyState()
        {
            // ChangeGuardantKeyState is a public delegate field rather than an event, so outside
            // code can invoke it or replace every handler with a plain assignment.
            if (ChangeGuardantKeyState != null)
            {
                ChangeGuardantKeyState();
            }
        }

        /// <summary>
        /// Операция изменения состояния гранта сегмента.
        /// </summary>
        public Action ChangeGuardantKeyState;

        /// <summary>
        /// Обработчик события, присылаемого аппаратным сервером.
        /// </summary>
        /// <param name="hwEvent">Аппаратное событие, присланное аппаратным сервером.</param>
        public override void NewEvent(CustomEventDescriptor hwEvent)
        {
            // Descriptors of any other type are ignored.
            var internalEvent = hwEvent as InternalEvent;

            if (internalEvent == null)
            {
                return;
            }

            ProcessEvent(internalEvent);
        }

        public override void NewEvents(IEnumerable<CustomEventDescriptor> events)
        {
            if (events == null)
            {
                return;
            }

            try
            {
                // Null entries and non-InternalEvent entries are filtered out, and the sequence is
                // materialized first, so an exception while enumerating the source lands in the
                // outer catch. Each event then gets its own try, so a failing event is logged and
                // the remaining events are still processed.
                var eventss = events.Where(e => e != null).Where(e => e is InternalEvent).Cast<InternalEvent>().ToArray();
                foreach (var eventt in eventss)
                {
                    try
                    {
                        ProcessEvent(eventt);
                    }
                    catch (Exception exception)
                    {
                        ApplicationManager.Instance.GetLogger().Error(string.Format("Ошибка в {0} при попытке обработать NewEvents", GetType().Name), exception);
                    }
                }
            }
            catch (Exception exception)
            {
                ApplicationManager.Instance.GetLogger().Error(string.Format("Ошибка в {0} при попытке обработать NewEvents", GetType().Name), exception);
            }
        }

        /// <summary>
        /// Обрабатывает события, присланные аппаратным сервером.
        /// </summary>
        /// <param name="internalEvent">Событие, присланное аппаратным сервером.</param>
        protected virtual void ProcessEvent(InternalEvent internalEvent)
        {
            // The whole method runs under lockObj, so ChangeSegmentState, ChangeSystemState and
            // ChangeGuardantKeyState handlers raised from here run while the lock is held.
            lock (lockObj)
            {
                // While the server flag is false, only Connect, Initialize, server restore and the
                // three key events pass. Everything else, SystemServerCommunicationError included,
                // is dropped.
                if (!GetSystemServerConnection() &&
                    internalEvent.EventType != InternalEventType.SystemServerCommunicationRestore &&
                    internalEvent.EventType != InternalEventType.Connect &&
                    internalEvent.EventType != InternalEventType.Initialize &&
                    internalEvent.EventType != InternalEventType.GuardantKeyFound &&
                    internalEvent.EventType != InternalEventType.GuardantKeyNotFound &&
                    internalEvent.EventType != InternalEventType.SystemServerGuardantOutOfLicense)
                {
                    return;
                }

                // An event whose segment is not tracked is treated as system-wide. Server restore
                // or error sets the flag and SystemServerError on every tracked segment, and the
                // key events set the key state, each followed by ChangeSystemState. Connect and
                // Initialize for an untracked segment fall to default and change nothing.
                if (!readingSegments.ContainsKey(internalEvent.GetSegment()))
                {
                    switch (internalEvent.EventType)
                    {
                        case InternalEventType.SystemServerCommunicationRestore:
                            systemServerConnection = true;
                            foreach (var readingSegment in readingSegments.Values)
                            {
                                readingSegment.SystemServerError = false;
                            }
                            RaiseChangeSystemState(internalEvent);
                            break;
                        case InternalEventType.SystemServerCommunicationError:
                            systemServerConnection = false;
                            foreach (var readingSegment in readingSegments.Values)
                            {
                                readingSegment.SystemServerError = true;
                            }
                            RaiseChangeSystemState(internalEvent);
                            break;
                        case InternalEventType.GuardantKeyFound:
                            GuardantKeyState = GuardantKeyState.KeyFound;
                            RaiseChangeSystemState(internalEvent);
                            break;
                        case InternalEventType.GuardantKeyNotFound:
                            GuardantKeyState = GuardantKeyState.KeyNotFound;
                            RaiseChangeSystemState(internalEvent);
                            break;
                        case InternalEventType.SystemServerGuardantOutOfLicense:
                            GuardantKeyState = GuardantKeyState.OutOfLicense;
                            RaiseChangeSystemState(internalEvent);
                            break;
                        case InternalEventType.ConnectCheckError:
                        case InternalEventType.ConnectCheckSuccess:
                        default:
                            return;
                    }
                    return;
                }

                // A segment in hardware-server error accepts only ConnectCheckSuccess and Connect,
                // the two events whose SetNewState calls clear that flag.
                if (readingSegments[internalEvent.GetSegment()].HardwareServerError &&
                    internalEvent.EventType != InternalEventType.ConnectCheckSuccess &&
                    internalEvent.EventType != InternalEventType.Connect)
                {
                    return;
                }

                // Likewise, a segment with GuardantKeyNotFound set accepts only GuardantKeyFound
                // and Connect, which reset that flag. Because the hardware gate runs first, a
                // segment in both states accepts only Connect.
                if (readingSegments[internalEvent.GetSegment()].GuardantKeyNotFound &&
                    internalEvent.EventType != InternalEventType.GuardantKeyFound &&
                    internalEvent.EventType != InternalEventType.Connect)
                {
                    return;
                }

                // Each case passes null for the fields it leaves alone. For the message,
                // string.Empty clears it while null keeps it. Event types without a case leave the
                // state untouched and raise nothing.
                switch (internalEvent.EventType)
                {
                    case InternalEventType.Connect:
                    case InternalEventType.Initialize:
                        // Connect and Initialize on a tracked segment also restore the system
                        // server flag. They reset the started, connection error, key, hardware and
                        // warning fields in one call.
                        systemServerConnection = true;
                        SetNewState(internalEvent, true, false, string.Empty, false, false, null, false, null, false);
                        break;
                    case InternalEventType.GuardantKeyNotFound:
                        SetNewState(internalEvent, null, null, internalEvent.Message, true, null, null, null, false, false);
                        break;
                    case InternalEventType.GuardantKeyFound:
                        SetNewState(internalEvent, null, null, string.Empty, false, null, null, null, false, false);
                        break;
                    case InternalEventType.ConnectCheckError:
                        SetNewState(internalEvent, null, null, internalEvent.Message, false, true, null, null, false, false);
                        break;
                    case InternalEventType.ConnectCheckSuccess:
                        SetNewState(internalEvent, null, null, string.Empty, false, false, null, null, false, false);
                        break;
                    case InternalEventType.Disconnect:
                    case InternalEventType.LastExchangeTimeExpired:
                    case InternalEventType.OutOfLicense:
                        // Disconnect, LastExchangeTimeExpired and OutOfLicense set both IsStarted
                        // and ConnectionError to true and store the event's message.
                        SetNewState(internalEvent, true, true, internalEvent.Message, null, null, null, null, null, false);
                        break;
                    case InternalEventType.SendDataError:
                        SetNewState(internalEvent, null, null, internalEvent.Message, null, null, null, null, null, false);
                        break;
                    case InternalEventType.Data:
                        SetNewState(internalEvent, null, null, null, null, null, null, true, null, false);
                        break;
                    case InternalEventType.CorrectCRC:
                        SetNewState(internalEvent, null, null, null, null, null, null, null, false, false);
                        break;
                    case InternalEventType.IncorrectCRC:
                        SetNewState(internalEvent, null, null, null, null, null, null, null, true, false);
                        break;
                    case InternalEventType.TlmStop:
                    case InternalEventType.Stoped:
                        // Stop events only clear IsStarted and keep the error flags and message.
                        // GetSystemConnectionState then ranks the segment as stopped unless it
                        // also has ConnectionError.
                        SetNewState(internalEvent, false, null, null, null, null, null, null, null, false);
                        break;
                }
            }
        }

        private void SetNewState(InternalEvent internalEvent, bool? isStarted, bool? connectionError, 
            string message, bool? guardantKeyNotFound, bool? hardwareServerError, bool? systemServerError,
            bool? connectionWarning, bool? incorrectCRC, bool needSenedEvent)
        {
            var changed = false;
            // The stored object is changed in place, so no dictionary write is needed.
            // ProcessEvent has already checked ContainsKey under the same lock, so the indexer
            // finds the entry.
            SegmentState currentState = readingSegments[internalEvent.GetSegment()];

            // A null argument leaves its field unchanged; a non-null one is written, and changed
            // is set, only when it differs. Example: ConnectCheckSuccess on a segment whose
            // message is already empty and whose GuardantKeyNotFound, HardwareServerError and
            // IncorrectCRC are already false yields changed = false, yet the base hook still
            // notifies subscribers.
            if (isStarted != null && 
                (currentState.IsStarted != isStarted 
                    || isStarted == null))
            {
                currentState.IsStarted = isStarted.Value;
                changed = true;
            }

            if (connectionError != null && (currentState.ConnectionError != connectionError 
                || connectionError == null))
            {
                currentState.ConnectionError = connectionError.Value;
                changed = true;
            }

            // The string comparison is by value. An empty string clears a stored message, while
            // null skips the field.
            if (message != null && currentState.ErrorMessage != message)
            {
                currentState.ErrorMessage = message;
                changed = true;
            }

            if (guardantKeyNotFound != null && (currentState.GuardantKeyNotFound != guardantKeyNotFound 
                || guardantKeyNotFound == null))
            {
                currentState.GuardantKeyNotFound = guardantKeyNotFound.Value;
                changed = true;
            }

            if (hardwareServerError != null && (currentState.HardwareServerError != hardwareServerError 
                || hardwareServerError == null))
            {
                currentState.HardwareServerError = hardwareServerError.Value;
                changed = true;
            }

            if (systemServerError != null && (currentState.SystemServerError != systemServerError 
                || systemServerError == null))
            {
                currentState.SystemServerError = systemServerError.Value;
                changed = true;
            }

            if (connectionWarning != null && (currentState.ConnectionWarning != connectionWarning 
                || connectionWarning == null))
            {
                currentState.ConnectionWarning = connectionWarning.Value;
                changed = true;
            }

            if (incorrectCRC != null && (currentState.IncorrectCRC != incorrectCRC 
                || incorrectCRC == null))
            {
                currentState.IncorrectCRC = incorrectCRC.Value;
                changed = true;
            }

            // changed reaches the hook as its needSenedEvent argument; the event is raised whether
            // or not any field changed.
            RaiseChangeSegmentState(internalEvent.GetSegment(), currentState, internalEvent, changed);
        }

        #endregion StateChange

        /// <summary>
        /// Вызывается перед обработкой событий, присланных аппаратным сервером.
        /// </summary>
        public override void BeforeProcess()
        {
        }

        /// <summary>
        /// Вызывается после обработки событий, присланных аппаратным сервером.
        /// </summary>
        public override void AfterProcess()
        {
        }

        /// <summary>
        /// Вызывается перед подгрузкой данных из базы данных.
        /// </summary>
        public override void ObsoleteEvents(IEnumerable<CustomEventDescriptor> hwEvents)
        {
        }

        /// <summary>
        /// Сохраняет исторические данные в базу данных.
        /// Метод вызывается перед загрузкой исторических данных из базы данных.
        /// </summary>
        /// <param name="segmentGuid">Идентификатор сегмента.</param>
        /// <param name="states">Вектор состояния объекта мониторинга.</param>
        /// <param name="type">тип</param>
        public override void InitialState(Guid segmentGuid, byte[][] states, InitialStateEventType type)
        {
        }

        /// <summary>
        /// Сохраняет исторические данные в базу данных.
        /// Метод вызывается после подгрузки исторических данных из базы данных.
        /// </summary>
        /// <param name="segmentGuid">Идентификатор сегмента.</param>
        /// <param name="states">Вектор состояния объекта мониторинга.</param>
        /// <param name="type">тип</param>
        public override void InitialBreakState(Guid segmentGuid, byte[][] states, InitialStateEventType type)
        {
        }

        /// <summary>
        /// Вызывается перед загрузкой исторических данных.
        /// </summary>
        public override void BeforeInitStateEvent()
        {
        }

        /// <summary>
        /// Вызывается после загрузки исторических данных.
        /// </summary>
        public override void AfterInitStateEvent()
        {
        }

        /// <summary>
        /// Очищает события, скопившиеся в очереди событий.
        /// </summary>
        public override void ClearEvents()
        {
        }

        /// <summary>
        /// Возвращает компонент, с которым синхронизируются события.
        /// </summary>
        /// <returns>Компонент, с которым синхронизируются события.</returns>
        public override Control SynchronizeObject()
        {
            // No synchronizing control is offered, which matches InvokeRequired returning false.
            return null;
        }

        /// <summary>
        /// Вызывается при остановке слежения за сегментом.
        /// </summary>
        /// <param name="segmentGuid">Идентификатор сегмента.</param>
        public override void StopListenEvents(Guid segmentGuid)
        {
        }

        public override IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            // The Invoke family is unsupported; the data-model handlers never reach it here
            // because InvokeRequired is false.
            throw new NotSupportedException();
        }

        public override object EndInvoke(IAsyncResult result)
        {
            throw new NotSupportedException();
        }

        public override object Invoke(Delegate method, object[] args)
        {
            throw new NotSupportedException();
        }

        public override bool InvokeRequired
        {
            get
            {
                // Returning false makes every data-model handler above run directly on the thread
                // that raised it.
                return false;
            }
        }

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            // The try/finally makes the base Dispose run even if clearing events or unsubscribing
            // throws.
            try
            {
                // Assigning null drops every subscriber of these events at once, which is allowed
                // because the code is inside the declaring class.
                if (disposing)
                {
                    // Удаление управляемых объектов.
                    AfterAddReadingSegment = null;
                    OnRemoveReadingSegment = null;
                    OnClear = null;

                    ChangeSegmentState = null;
                    ChangeSystemState = null;

                    // The data model is fetched again and may be null by now; in that case
                    // removing the three subscriptions is skipped.
                    var dataModel = ApplicationManager.Instance.GetDataModel();
                    if (dataModel != null)
                    {
                        dataModel.DataNew -= dataModel_DataNew;
                        dataModel.NodeAdd -= dataModel_NodeAdd;
                        dataModel.BeforeNodeDelete -= dataModel_BeforeNodeDelete;
                    }
                }
            }
            finally
            {
                // Удаление неуправляемых объектов.
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
