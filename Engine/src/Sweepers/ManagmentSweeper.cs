/*
 * Keeps a dictionary of management interfaces, keyed by segment and partition, in step with the
 * data model, and routes segment hardware events into them. The constructor subscribes to
 * tree-change events from the model and to state events from the Sweeper singleton. Tree edits of
 * a supported type make the subclass rebuild its data through FillData. Event dispatches each
 * descriptor to partition, partition-group or sensor interfaces and then raises ItemEvent, and
 * finalizeStateEvent disables a segment's items and raises Stop. Dispose removes the subscriptions
 * made in the constructor, except the anonymous DataNew handler, and clears all shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Events;
using Core.tree;
using DataManager;
using Core.Common;
using DataManager.Events;
using Core.Managment;
using System.Drawing;

namespace Engine.Sweepers
{
    /// <summary>
    /// Subclasses fill supportedTypes and the dictionary, and implement FillData, the two
    /// initial-state handlers and OnNodeLinksChanged; the base class only decides when to call
    /// them.
    /// </summary>
    public abstract class ManagmentSweeper : IDisposable
    {
        #region Константы
        //Типы, события от которых поддерживаются свипером
        protected List<Type> supportedTypes = new List<Type>();
        #endregion

        #region Переменные
        //Модель данных
        protected IDataModel model;

        //Контроллер типов
        protected DataController controller;

        //Словарь интерфейсов
        protected readonly ManagmentDictionary dictionary = 
            new ManagmentDictionary();

        /// <summary>
        /// This class never raises this public delegate field; it only sets it to null in Dispose.
        /// </summary>
        public ChangeData DataChange;

        //Объект уже освобожден
        private bool isDisposed = false;
        #endregion

        #region События
        /// <summary>
        /// Each event below keeps its handler list in a private delegate, and its add and remove
        /// accessors lock on this so that subscriptions from several threads do not lose each
        /// other.
        /// </summary>
        private ItemEvent _itemEventEvent;
        public event ItemEvent ItemEvent
        {
            add
            { lock (this) { _itemEventEvent += value; } }
            remove
            { lock (this) { _itemEventEvent -= value; } }
        }

        private Start _startEvent;
        public event Start Start
        {
            add
            { lock (this) { _startEvent += value; } }
            remove
            { lock (this) { _startEvent -= value; } }
        }

        private Stop _stopEvent;
        public event Stop Stop
        {
            add
            { lock (this) { _stopEvent += value; } }
            remove
            { lock (this) { _stopEvent -= value; } }
        }

        /// <summary>
        /// Nothing in this class assigns this field; it is only read by IsEqualsVectors, so
        /// subclasses must store the last state vector here.
        /// </summary>
        protected byte[][] currentStateVector;
        /// <summary>
        /// Returns false while no vector is stored; otherwise it compares byte by byte over the
        /// stored vector's shape, so a stored {{1,2}} against {{1,2,9}} gives true because extra
        /// bytes in the argument are never read.
        /// </summary>
        protected bool IsEqualsVectors(byte[][] stateVector)
        {
            if (this.currentStateVector == null)
            {
                return false;
            }
            for (int i = 0; i < this.currentStateVector.Length; ++i)
            {
                for (int j = 0; j < this.currentStateVector[i].Length; ++j)
                {
                    if (currentStateVector[i][j] != stateVector[i][j])
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        #region События элементов
        private Action<ChangeManagmentConditionEventArgs> _changeManagmentItemCondition;
        public event Action<ChangeManagmentConditionEventArgs> ChangeManagmentItemCondition
        {
            add { lock (this) { _changeManagmentItemCondition += value; } }
            remove { lock (this) { _changeManagmentItemCondition -= value; } }
        }

        //Перетранслирование
        protected void OnChangeManagmentItemCondition(
            ChangeManagmentConditionEventArgs eventArgs)
        {
            // Raises the event only when it has subscribers, since invoking a null delegate would
            // throw.
            if (_changeManagmentItemCondition != null)
            {
                _changeManagmentItemCondition(eventArgs);
            }
        }
        #endregion

        //Проверка поддерживает ли свипер тип объекта
        public bool IsSupportedType(Type type)
        {
            // Looks for an exact type match first, then falls back to IsSubclassOf, so a type
            // derived from any listed type is also accepted.
            if (supportedTypes.Contains(type))
            {
                return true;
            }
            foreach (Type sourceType in supportedTypes)
            {
                if (type.IsSubclassOf(sourceType))
                {
                    return true;
                }
            }
            return false;
        }

        #region Конструктор
        /// <summary>
        /// The model and controller come from the ApplicationManager singleton, so a sweeper can
        /// only be created after that singleton has them.
        /// </summary>
        protected ManagmentSweeper()
        {
            //Получаем ссылки на модель и контроллер
            model = ApplicationManager.Instance.GetDataModel();
            controller = ApplicationManager.Instance.GetDataController();

            //Для событий изменения дерева объектов используем эту модель
            model.DataNew += delegate
            {
                // The anonymous handler on the model's DataNew event has no matching removal in
                // Dispose, so this check is what stops FillData from running on a disposed
                // sweeper.
                if (!isDisposed)
                {
                    FillData();
                }
            };
            // The Sweeper singleton drives segment life-cycle events into the abstract handlers;
            // Dispose must remove exactly these same handlers.
            Sweeper.Instance.InitialStateEvent += initialStateEvent;
            Sweeper.Instance.InitialBreakStateEvent += initialBreakStateEvent;
            Sweeper.Instance.FinalizeStateEvent += finalizeStateEvent;
            // Each AffectNode overload is picked by the delegate type of its event: delete, edit
            // and change events take different argument classes.
            model.NodeAdd += AddNode;
            model.AfterNodeDelete += AffectNode;
            model.NodeEdit += AffectNode;
            model.NodeChange += AffectNode;

            // Link changes go to a virtual handler, so subclasses can refine it.
            model.NodeLinksChanged += model_NodeLinksChanged;
        }
        #endregion

        //Заполнение служебных данных (необходимо реализовать в подклассе)
        protected abstract void FillData();

        //Вызов события выключения
        protected virtual void finalizeStateEvent(Guid segmentGuid)
        {
            // Ignores stop notifications that arrive after disposal, because Dispose sets model to
            // null.
            if (isDisposed)
            {
                return;
            }
            // While the model is Inactived or Opening, nothing is disabled and Stop is not raised.
            if (model.GetState() != DataModelStatus.Inactived && model.GetState() != DataModelStatus.Opening)
            {
                IEnumerable<BaseManagment> items = dictionary.
                    GetSegmentItems(segmentGuid);
                foreach (BaseManagment managment in items)
                {
                    // Disables every interface registered for the segment before subscribers hear
                    // about the stop.
                    managment.Disable();
                }

                // Raises the same event as OnStop, written out inline.
                if (_stopEvent != null)
                {
                    _stopEvent(segmentGuid);
                }
            }
        }

        //Первое состояние сегмента в этой жизни
        //будет вызываться в строго одном
        protected abstract void initialStateEvent(Guid segmentGuid,
            byte[][] stateVectors, InitialStateEventType type);
        /// <summary>
        /// Like initialStateEvent, it receives the segment guid, its state vectors and the
        /// initial-state event type; the subclass decides how to apply them.
        /// </summary>
        protected abstract void initialBreakStateEvent(Guid segmentGuid,
            byte[][] stateVectors, InitialStateEventType type);

        //Вызов события Старт
        protected void OnStart(Guid segmentGuid)
        {
            if (_startEvent != null)
            {
                _startEvent(segmentGuid);
            }
        }

        //Вызов события Стоп
        protected void OnStop(Guid segmentGuid)
        {
            if (_stopEvent != null)
            {
                _stopEvent(segmentGuid);
            }
        }

        //Вызов события Свипера
        protected void OnItemEvent(
            Guid segmentGuid, int partition, int sensor, 
            int code, bool isEventRestore)
        {
            if (_itemEventEvent != null)
            {
                _itemEventEvent(segmentGuid, partition, sensor, code,
                    isEventRestore);
            }
        }

        //Свипер события
        //Срабатывает на все ошибки если что
        protected virtual void Event(CustomEventDescriptor hweDescriptor)
        {
            // Events are handled only while the model is neither Inactived nor Opening.
            if (model.GetState() != DataModelStatus.Inactived && model.GetState() != DataModelStatus.Opening)
            {
                //В событиях без сенсора SensorGuid = Guid.Empty
                SegmentEvent eventArg = hweDescriptor as SegmentEvent;
                // Descriptors that are not SegmentEvent are dropped completely, including the
                // ItemEvent notification below.
                if (eventArg == null)
                {
                    return;
                }

                // Finds the partition interface by segment and partition number; when none exists,
                // only the ItemEvent step at the end runs.
                BaseManagmentState itemManagment = dictionary.GetManagment(
                    hweDescriptor.GetSegment(), 
                    hweDescriptor.GetPartition());

                if (itemManagment != null)
                {
                    CustomTreeNode node = controller
                        .GetNode(null, itemManagment.NodeId);
                    if (node != null)
                    {
                        // For event type 64 the partition node's own interface is not called here;
                        // the event is either fanned out to matching partitions and their groups
                        // or ignored, depending on the device type and subtype.
                        if (hweDescriptor.GetEventType() == 64)
                        {
                            //Костыль для оптоэлектронного проявителя
                            //Включение-выключение дает на партицию события
                            //64, 22, 0
                            //Если проявитель не включается, то выключение не происходит
                            //Сеялись проблемы с включением зон после закрытого перехода.
                            //Думай на перегородки, так как в этот момент партиция 16, 23, 2 живет и последний блок находит ее
                            //Если перегородка в ее зоне есть - долбится.
                            //DONE: проявитель костыляем, как 22, похоже, это событие одно на весь сегмент
                            //перегородки костыляем - вызываем только в нулевой партиции (возможно ли)
                            int deviceType = hweDescriptor.GetDeviceType();
                            int deviceSubType = hweDescriptor.GetDeviceSubType();
                            // The accepted pairs are 0/0, type 22 with any subtype, 23/2 and 23/3;
                            // any other device with event 64 gets no dispatch at all.
                            if (deviceType == 0 && deviceSubType == 0 || deviceType == 22 || (deviceType == 23 && deviceSubType == 2) || (deviceType == 23 && deviceSubType == 3))
                            {
                                #region проявитель, перегородки и ПЦН - получают событие как бы на все разделы
                                List<CustomTreeNode> uniqueNodes = new List<CustomTreeNode>();
                                DataController cTk = ApplicationManager.Instance.GetDataController();
                                // The sending device node is resolved by the descriptor's sender
                                // guid; if it is not in the tree, nothing is dispatched.
                                var senderNode = ApplicationManager.Instance.GetDataController().GetNode(this, hweDescriptor.GetSenderGuid());
                                if (senderNode != null)
                                {
                                    foreach (var item in dictionary.GetSegmentItems(hweDescriptor.GetSegment()))
                                    {
                                        // The direct cast assumes that every item of the segment
                                        // carries a CustomPartition as Info; any other Info type
                                        // would throw InvalidCastException.
                                        CustomPartition cPt = (CustomPartition)item.Info;
                                        // A partition receives the event only when it belongs to
                                        // the sending device, matched by DeviceNumber against the
                                        // sender's TableID.
                                        if (cPt.DeviceNumber == senderNode.Info.TableID)
                                        {
                                            // For a 0/0 device whose node Number is 1, admin
                                            // partitions are skipped and their groups are not
                                            // collected.
                                            if (!(senderNode.Info.Number == 1 && deviceType == 0 && deviceSubType == 0 && cPt.PartitionType == PartitionTypes.AdminPartition))
                                            {
                                                item.Info.GetManagmentInterface().Event(hweDescriptor);
                                                // Groups are collected instead of being called right
                                                // away, so that each one is called once only.
                                                foreach (Guid parent in cPt.PartitionGroups)
                                                {
                                                    CustomTreeNode cn = cTk.GetNode(this, parent);
                                                    if (!uniqueNodes.Contains(cn))
                                                    {
                                                        uniqueNodes.Add(cn);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // With partitions A and B both in group G, A and B each get
                                    // one call and G gets one call, not two.
                                    foreach (var node1 in uniqueNodes)
                                    {
                                        CustomPartitionGroup cG = node1.Info as CustomPartitionGroup;
                                        // Collected nodes whose Info is not a CustomPartitionGroup
                                        // are skipped.
                                        if (cG != (CustomPartitionGroup)null)
                                        {
                                            cG.GetManagmentInterface().Event(hweDescriptor);
                                        }
                                    }
                                }

                                #endregion
                            }
                        }
                        else
                        {
                            // For every other event type, the partition node's own interface
                            // handles the descriptor.
                            node.Info.GetManagmentInterface()
                                    .Event(hweDescriptor);
                            // Events without a sensor carry Guid.Empty and stop after the
                            // partition update.
                            if (eventArg.SensorGuid != Guid.Empty)
                            {
                                CustomTreeNode sensorNode = ApplicationManager
                                    .Instance.GetDataController()
                                    .GetNode(this, eventArg.SensorGuid);
                                BaseManagment sensorManagment = sensorNode
                                    .Info.GetManagmentInterface();

                                // Sensor flags are left alone when the partition interface is an
                                // EmptyManagment.
                                if (sensorManagment != null
                                    && !(itemManagment is EmptyManagment))
                                {
                                    EventDescription desc = EventCollection
                                        .Instance.GetEvent(hweDescriptor
                                        .GetEventType());

                                    // The new flags are derived from the sensor's previous flags,
                                    // the event description for this type code, the restored flag
                                    // and the sensor's flags type; then the sensor recomputes its
                                    // condition.
                                    sensorManagment.ManagmentItemEvent =
                                        ManagmentUtils.GetConditionByEvent(
                                        sensorManagment.ManagmentItemEvent,
                                        desc,
                                        hweDescriptor.IsEventRestored(),
                                        sensorManagment.GetEventFlagsType());

                                    sensorManagment
                                        .UpdateManagmentItemCondition();
                                }
                            }
                        }
                    }
                }

                #region вызов обработчиков свипера

                // пропускаем события от виртуальных устройств
                if (!((hweDescriptor.GetEventType() == 64) && (hweDescriptor.GetDeviceType() == 22) && (hweDescriptor.GetDeviceSubType() == 0)))
                {
                    // Subscribers are told about every segment event except 64 from a 22/0 device,
                    // even when no partition interface was found.
                    OnItemEvent(hweDescriptor.GetSegment(),
                    hweDescriptor.GetPartition(),
                    hweDescriptor.GetSensorNumber(),
                    hweDescriptor.GetEventType(),
                    hweDescriptor.IsEventRestored());
                }

                #endregion
            }
        }

        /// <summary>
        /// First checks the added nodes themselves and rebuilds at most once, then checks their
        /// descendants; this method does not look at the model state.
        /// </summary>
        protected void AddNode(object sender, DataNodesAddEvent e)
        {
            foreach (PairGuids node in e.Guids)
            {
                CustomTreeNode customNode = controller.GetNode(this, node.NodeGuid);
                if (IsSupportedType(customNode.GetType()))
                {
                    FillData();
                    break;
                }
            }

            //Feature:35128 пришлось добавить такой костыль - события
            //от шлейфов долетают до дочерних к ним линий (события сработки пожарного)
            //и свипер на них смотрит. Никак иначе не смог пофиксить
            foreach (PairGuids node in e.Guids)
            {
                CustomTreeNode customNode = controller.GetNode(this, node.NodeGuid);
                if (customNode.Nodes.Count > 0)
                {
                    // Walks the added node's subtree and returns after the first supported
                    // descendant, so this second pass rebuilds at most once.
                    TreeInspector ti = new TreeInspector(customNode);
                    while (ti.GetNext())
                    {
                        CustomTreeNode cNode = ti.Current;
                        if (IsSupportedType(cNode.GetType()))
                        {
                            FillData();
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An edit while the model is Editing always triggers a rebuild, whatever the node type.
        /// </summary>
        private void AffectNode(object sender, DataNodeChangeEvent e)
        {
            if (model.GetState() == DataModelStatus.Editing)
            {
                FillData();
            }
        }

        /// <summary>
        /// Change events rebuild only when the model is Editing and the node type is supported.
        /// </summary>
        protected void AffectNode(object sender, DataEvent e)
        {
            if (model.GetState() == DataModelStatus.Editing)
            {
                if (IsSupportedType(e.NodeType))
                {
                    FillData();
                }
            }
        }

        /// <summary>
        /// Deletions rebuild once when any deleted node has a supported type; the break stops
        /// repeated rebuilds for batch deletes.
        /// </summary>
        private void AffectNode(object sender, DataNodesDeleteEvent e)
        {
            if (model.GetState() == DataModelStatus.Editing)
            {
                foreach (TypedGuid node in e.Guids)
                {
                    if (IsSupportedType(node.Type))
                    {
                        FillData();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Checks are made in order: not editing means nothing happens, segment or system nodes
        /// cause a full rebuild, supported types get the narrower OnNodeLinksChanged, and segment
        /// control nodes rebuild only under the segment tree builder.
        /// </summary>
        protected virtual void model_NodeLinksChanged(object sender, DataEvent e)
        {
            if (model.GetState() != DataModelStatus.Editing)
            {
                return;
            }
            else if (e.NodeType == typeof(SegmentTreeNode) ||
                e.NodeType == typeof(SystemTreeNode))
            {
                FillData();
            }
            else if (IsSupportedType(e.NodeType))
            {
                OnNodeLinksChanged(e.Guid);
            }
            else if (ApplicationManager.Instance.GetDataController().GetTreeBuilder().GetBuilderType() == Core.tree.TreeBuilders.BuilderTypeEnum.Segment
                && e.NodeType == typeof(SegmentControlTreeNode))
            {
                // feature:55042 необходимо пересобрать элемент объединения комнат, если в перегородку
                // сегмента добавили элемент управления
                FillData();
            }
        }

        /// <summary>
        /// Gets the guid of a supported node whose links changed while the model is Editing.
        /// </summary>
        protected abstract void OnNodeLinksChanged(Guid nodeGuid);

        #region Служебные методы
        /// <summary>
        /// Возвращает интерфейс по гуиду сегмента и номеру раздела
        /// </summary>
        /// <param name="segmentGuid">Гуид сегмента</param>
        /// <param name="number">Номер раздела</param>
        public BaseManagment GetItem(Guid segmentGuid, int number)
        {
            // Returns the dictionary's lookup result unchanged.
            return dictionary.GetManagment(segmentGuid, number);
        }

        /// <summary>
        /// Возвращает интерфейсы разделов сегмента
        /// </summary>
        /// <param name="segmentGuid">Гуид сегмента, интерфейсы которого необходимо получить</param>
        public IEnumerable<BaseManagment> GetSegmentItems(Guid segmentGuid)
        {
            // Wraps the segment items in a read-only collection that shares the dictionary's lock
            // object, so that callers do not change it and reads are synchronized with it.
            return new SynchronizedReadOnlyCollection<BaseManagment>(
                dictionary.SyncronizeObject,
                dictionary.GetSegmentItems(segmentGuid));
        }

        /// <summary>
        /// Подписка на изменения всех элементов словаря
        /// </summary>
        protected void SubscribeItemEvents()
        {
            // Each call adds one more subscription per item, so it should be paired with
            // UnsubscribeItemEvents before the dictionary is refilled.
            foreach (var item in dictionary.Items)
            {
                item.ChangeManagmentItemCondition += OnChangeManagmentItemCondition;
            }
        }

        /// <summary>
        /// Отписка от изменений всех элементов словаря
        /// </summary>
        protected void UnsubscribeItemEvents()
        {
            foreach (var item in dictionary.Items)
            {
                item.ChangeManagmentItemCondition -= OnChangeManagmentItemCondition;
            }
        }

        /// <summary>
        /// Возвращает агрегированное состояние среди всех объектов в словаре с
        /// учетом Normal, Norma и event
        /// </summary>
        /// <returns>Агрегированное состояние</returns>
        public ManagmentItemCondition GetAggregateCondition()
        {
            // Starts from Disable and keeps the largest condition found; the enum's numeric
            // maximum is the point where the loop can stop early.
            ManagmentItemCondition condition = ManagmentItemCondition.Disable;
            int maxConditionValue = 
                Enumerable.Max(Enum.GetValues(typeof(ManagmentItemCondition))
                .Cast<int>());
            
            foreach (var item in dictionary.Items)
            {
                IManagmentItemCondition itemAsCondition = 
                    item as IManagmentItemCondition;

                if (itemAsCondition == null)
                {
                    continue;
                }
                
                ManagmentItemCondition newCondition =
                    itemAsCondition.GetManagmentItemCondition();
                // Because ties also replace the current value, an item's condition counts even
                // when it equals Disable; once the maximum value appears no higher one can follow,
                // so it returns at once.
                if (condition <= newCondition)
                {
                    condition = newCondition;
                    if ((int)newCondition == maxConditionValue)
                    {
                        return newCondition;
                    }
                }
            }
            return condition;
        }

        /// <summary>
        /// Возвращает агрегированное событие среди всех объектова в словаре
        /// </summary>
        /// <returns>Агрегированное событие</returns>
        public ManagmentItemEvent GetAggregateItemEvent()
        {
            // ORs together the event flags of every BaseManagmentState item; other item types are
            // ignored.
            ManagmentItemEvent eventCondit = 0;
            bool hasChange = false;
            foreach (var item in dictionary.Items)
            {
                BaseManagmentState forState = item as BaseManagmentState;
                if (forState == null)
                {
                    continue;
                }

                eventCondit |= forState.ManagmentItemEvent;
                // hasChange is set when at least one item lacks the Changed flag.
                if ((forState.ManagmentItemEvent & ManagmentItemEvent.Changed)
                    != ManagmentItemEvent.Changed)
                {
                    hasChange = true;
                }
            }
            if (eventCondit > 0)
            {
                if (hasChange)
                {
                    // Changed stays in the result only when every state item has it; for example,
                    // with one item Changed|X and another only Y, the result is X|Y.
                    eventCondit = eventCondit & (~ManagmentItemEvent.Changed);
                }
            }

            return eventCondit;
        }

        /// <summary>
        /// Возвращает агрегированный цвет среди всех объектов в словаре с
        /// учетом Normal, Norma и event
        /// </summary>
        /// <returns>Агрегированный цвет</returns>
        public System.Drawing.Color GetAggregateColor()
        {            
            // The color is derived only from the aggregate condition, so it follows the same rules
            // as GetAggregateCondition.
            return ManagmentUtils.GetBrushByConditions(GetAggregateCondition());
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Runs the full cleanup and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        //В дочернем классе при переопределении вызывать base.Dispose(disposing)
        protected virtual void Dispose(bool disposing)
        {
            // Setting the flag first makes repeated Dispose calls do nothing and makes
            // late-running handlers, such as DataNew, stop early.
            if (!isDisposed)
            {
                isDisposed = true;
                if (disposing)
                {
                    Sweeper.Instance.InitialStateEvent -= initialStateEvent;
                    Sweeper.Instance.InitialBreakStateEvent -= initialBreakStateEvent;
                    Sweeper.Instance.FinalizeStateEvent -= finalizeStateEvent;
                    model.NodeAdd -= AddNode;
                    model.AfterNodeDelete -= AffectNode;
                    model.NodeEdit -= AffectNode;
                    model.NodeChange -= AffectNode;
                    model.NodeLinksChanged -= model_NodeLinksChanged;

                    // References are dropped only after unsubscribing, so model handlers cannot
                    // run against a null model.
                    model = null;
                    controller = null;
                    supportedTypes.Clear();
                    dictionary.Clear();
                    DataChange = null;

                    _itemEventEvent = null;
                    _startEvent = null;
                    _stopEvent = null;
                }
            }
        }
        #endregion
    }
}
