using System;
using System.Collections.Generic;
using BaseAdapter.Exceptions;
using Core;
using Core.Events;
using Core.Programmers;
using Core.tree;

namespace Engine
{
    /// <summary>
    /// Основа читателей состояния приборов сегмента: чтение ОЗУ прибора через адаптер сегмента,
    /// передача событий и статистики обмена менеджеру событий.
    /// </summary>
    public abstract class IntegralDeviceStateReader : BaseDeviceStateReader
    {
        /// <summary>
        /// Адаптер сегмента
        /// </summary>
        protected IAdapter adapter;

        /// <summary>
        /// Идентификатор сегмента
        /// </summary>
        protected Guid segmentGuid;

        /// <summary>
        /// Идентификатор контроллера сегмента, с которым работает ридер
        /// </summary>
        protected Guid customNodeGuid;

        protected readonly DataController dataController = ApplicationManager.Instance.GetDataController();

        /// <summary>
        /// Последние данные обмена (для расчёта загрузки линии)
        /// </summary>
        private TrafficData lastTrafficData;

        /// <summary>
        /// Возвращает менеджер событий ридера
        /// </summary>
        public abstract IBaseHWEventManager GetManager();

        /// <summary>
        /// Адрес контроллера сегмента
        /// </summary>
        protected IAddres GetAddres()
        {
            // A non-empty customNodeGuid is tried first. If it is empty, or the node is missing or
            // not a SegmentControlTreeNode, the segment's own controller is used.
            // ReadAddapterException is thrown only when neither is found.
            SegmentControlTreeNode node = customNodeGuid != Guid.Empty
                ? dataController.GetNode(this, customNodeGuid) as SegmentControlTreeNode
                : null;
            if (node == null)
                node = dataController.GetSegmentControllerNode(this, segmentGuid);
            if (node == null)
                throw new ReadAddapterException();
            return node.GetDeviceInfo().Addres;
        }

        /// <summary>
        /// Читает count байт ОЗУ прибора с адреса offset
        /// </summary>
        /// <param name="addres">Адрес прибора</param>
        /// <param name="count">Количество байт</param>
        /// <param name="offset">Смещение в ОЗУ</param>
        /// <param name="type">_byte - побайтное чтение, _word - чтение слов (чётные смещение и длина)</param>
        protected BaseMessage Read(IAddres addres, int count, int offset, DataMapType type)
        {
            switch (type)
            {
                case DataMapType._byte:
                    return adapter.ReadRAM(addres, count, offset);
                case DataMapType._word:
                    // Word reads need an even offset and an even count. Offset 4 with count 6
                    // passes; offset 3 or count 5 throws before the adapter is called.
                    if (count % 2 != 0 || offset % 2 != 0)
                        throw new ArgumentException(string.Format("Word read needs an even offset and size: offset {0}, size {1}", offset, count));
                    return adapter.ReadRAM(addres, count, offset);
                default:
                    // Only the two supported map types reach the adapter.
                    throw new ArgumentOutOfRangeException("type", type, "Only _byte and _word reads of device RAM are supported");
            }
        }

        /// <summary>
        /// Читает статистику обмена адаптера и передаёт её событием загрузки линии
        /// </summary>
        protected void GetStatistics()
        {
            IRetrieveStatus status = adapter.GetStatistics();
            // A null status throws and leaves lastTrafficData unchanged, so the next sample is
            // compared with the last good one.
            if (status == null)
                throw new ReadAddapterException();
            // линия сегмента (протокол S1) не шифруется
            var data = new TrafficData(status, lastTrafficData, false);
            // The sample is stored before the event is raised, so it is kept even if the event
            // manager throws.
            lastTrafficData = data;
            NewEvent(new TrafficEvent(segmentGuid, data));
        }

        /// <summary>
        /// Передаёт событие менеджеру событий
        /// </summary>
        protected void NewEvent(CustomEventDescriptor descriptor)
        {
            // GetManager() is called on every event rather than cached, so an override may return
            // a different manager each time.
            GetManager().NewEvent(descriptor);
        }

        /// <summary>
        /// Передаёт события менеджеру событий
        /// </summary>
        protected void NewEvent(IEnumerable<CustomEventDescriptor> descriptors)
        {
            GetManager().NewEvent(descriptors);
        }
    }
}
