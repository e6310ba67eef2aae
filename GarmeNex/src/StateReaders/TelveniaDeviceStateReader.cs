/*
 * Polls a panel's event ring and state vectors through an adapter and passes the results to a
 * manager as segment events. Three timers drive the work. The main timer reads events according to
 * eventMode (Monitoring, CheckIndex or Journal), a second refreshes one partition-state byte while
 * monitoring, and a third reads statistics. All three lock on lockObj and stop themselves while
 * they run. Start must come first: it reads the ring index and the partition and relay vectors
 * synchronously, and only then starts the timers. Any failed read switches to CheckIndex, which
 * re-reads the ring index and restores the earlier mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Events;
using Core.Commands.Params;
using Core.tree;
using BaseAdapter.Exceptions;
using System.Timers;
using GarmeNex.Events;
using Engine.Dialogs;
using Engine;
using Core.Programmers;
using Telvanor.Configuration;
using GarmeNex.Commands;

namespace GarmeNex.StateReaders
{
    /// <summary>
    /// Ридер устройства
    /// </summary>
    public class TelveniaDeviceStateReader : IntegralDeviceStateReader
    {
        #region Константы
        /// <summary>
        /// Максимальное количество событий регистронакопителя
        /// </summary>
        private const ushort maxEvents = 256;
        /// <summary>
        /// Маска
        /// </summary>
        private const int mask = 0x7fff;
        /// <summary>
        /// Дефолтный интервал опроса устройства
        /// </summary>
        private const int defaultInterval = 1000;
        /// <summary>
        /// Интервал опроса состояния разделов
        /// </summary>
        private const int readPartitionStateDefaultInterval = 4000;
        /// <summary>
        /// Быстрый интервал опроса устройства
        /// </summary>
        private const int fastInterval = 50;
        /// <summary>
        /// Partition state sits in 13 consecutive bytes from 0xe0 to 0xec. In each byte, the bit
        /// picked by DataMap.mask1[j] belongs to partition j, so all 8 partitions share one byte
        /// and each partition gets a 13-entry vector of 0/1 flags.
        /// </summary>
        private const int partitionStateVectorsOffset = 0xe0;
        private const int partitionStateVectorsCount = 13;
        private const int partitionsCount = 8;
        /// <summary>
        /// Relay group state is the single byte at address 27; its bits picked by DataMap.mask1[0]
        /// and [1] give the two groups' one-entry vectors.
        /// </summary>
        private const int relayGroupStateVectorsOffset = 27;
        private const int relayGroupStateVectorsCount = 1;
        private const int relayGroupCount = 2;
        private const int trailStateVectorsOffset = 3;
        private const int trailStateVectorsCount = 4;
        private const int trailsCount = 8;
        /// <summary>
        /// Максимальное количество плохих чтений
        /// </summary>
        private const int maxBadReadCount = 5;
        #endregion
        /// <summary>
        /// Объект синхронизации
        /// </summary>
        private readonly object lockObj = new object();
        /// <summary>
        /// Менеджер, который совмещается с данным ридером
        /// </summary>
        private readonly IBaseHWEventManager manager;
        /// <summary>
        /// Таймер, использующийся для опроса состояния устройства
        /// </summary>
        private readonly Timer timer;
        /// <summary>
        /// таймер, использующийся для опроса состояний раздела
        /// </summary>
        private readonly Timer readPartitionStateTimer;
        /// <summary>
        /// Таймер, использующийся для приема статистической информации
        /// </summary>
        private readonly Timer readStatisticsTimer;
        /// <summary>
        /// номер события в регистронакопителе
        /// </summary>
        private ushort eventsCount;
        /// <summary>
        /// последнее критическое событие в регистронакопителе
        /// </summary>
        private ushort lastEvent;
        /// <summary>
        /// последнее событие в регистронакопителе
        /// </summary>
        private ushort lastIndex;
        /// <summary>
        /// количество новых событий в регистронакопителе
        /// </summary>
        private int newEventsCount;
        /// <summary>
        /// Режим работы прибора
        /// </summary>
        private EventMode eventMode = EventMode.Monitoring;
        /// <summary>
        /// This is the mode CheckIndex returns to after a failure. It changes only through the
        /// EventMode setter, while the catch blocks write eventMode directly, so the mode in effect
        /// before the error survives here.
        /// </summary>
        private EventMode lastEventMode = EventMode.Monitoring;
        /// <summary>
        /// признак того, что прибор на паузе
        /// </summary>
        private bool isPaused = false;
        /// <summary>
        /// признак того, что был запущен поток опроса
        /// </summary>
        private bool isStarted = false;
        /// <summary>
        /// Вектор состяния разделов
        /// </summary>
        private readonly byte[][] partitionStateVector = new byte[partitionsCount][];
        /// <summary>
        /// Вектор состояния ключей
        /// </summary>
        private readonly byte[][] relayGroupStateVector = new byte[relayGroupCount][];
        /// <summary>
        /// Список с событиями
        /// </summary>
        private List<CustomEventDescriptor> descList = new List<CustomEventDescriptor>();
        /// <summary>
        /// Режим ридера
        /// </summary>
        private EventMode EventMode
        {
            // Setting through this property moves both fields together. Assigning eventMode alone,
            // as the catch blocks do, is what makes CheckIndex a temporary detour.
            set
            {
                eventMode = value;
                lastEventMode = eventMode;
            }
        }
        /// <summary>
        /// Счетчик кбых чтений
        /// </summary>
        private int badReadCount = 0;

        /// <summary>
        /// Время последней синхронизации времени в приборе
        /// </summary>
        private DateTime lastSyncTime = DateTime.MinValue;

        /// <summary>
        /// Конструктор TelveniaDeviceStateReader
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="adapter"></param>
        /// <param name="segmentGuid"></param>
        public TelveniaDeviceStateReader(IBaseHWEventManager manager, IAdapter adapter,
            Guid segmentGuid)
        {
            this.adapter = adapter;
            this.manager = manager;
            this.segmentGuid = segmentGuid;
            // None of the timers is started here; Start enables them only after the initial state
            // has been read. The main and statistics timers tick every 1000 ms and the partition
            // timer every 4000 ms.
            timer = new Timer(defaultInterval);
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            readPartitionStateTimer = new Timer(readPartitionStateDefaultInterval);
            readPartitionStateTimer.Elapsed += new ElapsedEventHandler(readPartitionStateTimer_Elapsed);
            readStatisticsTimer = new Timer(defaultInterval);
            readStatisticsTimer.Elapsed += new ElapsedEventHandler(readStatisticsTimer_Elapsed);
        }

        /// <summary>
        /// Callback таймера опроса устройства
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The callbacks and the control methods share lockObj, so an adapter read never
            // overlaps another tick or a mode change. A tick that arrives while paused returns
            // before touching the timer.
            lock (lockObj)
            {
                if (isPaused)
                    return;

                // Stopping here and starting again at the end keeps an auto-reset timer from
                // firing again while the adapter read is still running. It also makes the next
                // interval count from the end of the work. The read methods may change the
                // interval in between.
                timer.Stop();
                try
                {
                    // This is the recovery path after errors. A failure switches to CheckIndex,
                    // whose tick recomputes newEventsCount. On the tick after that, a backlog of 0
                    // or more than 100 re-reads the whole initial state (also ending any journal
                    // download) and clears badReadCount. A backlog of 1..100 keeps the counter and
                    // is simply read.
                    if (badReadCount > 0)
                    {
                        if (newEventsCount == 0 || newEventsCount > 100)
                        {
                            if (eventMode != EventMode.CheckIndex)
                            {
                                NewEvent(new InternalEvent(segmentGuid, InternalEventType.Initialize, 
                                    DateTime.Now));
                                badReadCount = 0;
                                SynchroGetInitialStateFunction();
                            }                           
                        }
                    }
                    // ReadMonitoring and ReadJournal replace descList with a new list. Clearing it
                    // first means a CheckIndex tick or an idle monitoring tick sends nothing.
                    descList.Clear();

                    switch (eventMode)
                    {
                        case EventMode.Monitoring:
                            ReadMonitoring();
                            break;
                        case EventMode.CheckIndex:
                            CheckIndex();
                            break;
                        case EventMode.Journal:
                            ReadJournal();
                            break;
                    }

                    if (descList.Any())
                    {
                        NewEvent(descList);
                    }
                }
                catch (Exception)
                {
                    // eventMode is set directly so that lastEventMode keeps the interrupted mode
                    // for CheckIndex to restore. The counter is shared by all three timers and is
                    // reset only by recovery. Once it passes 5, every further failure raises
                    // LastExchangeTimeExpired.
                    eventMode = EventMode.CheckIndex;
                    badReadCount++;
                    if (badReadCount > 5)
                    {
                        NewEvent(new InternalEvent(segmentGuid, InternalEventType.LastExchangeTimeExpired,
                            DateTime.Now));
                    }
                }

                timer.Start();
            }
        }

        /// <summary>
        /// Callback таймера приема статистики
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void readStatisticsTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (lockObj)
            {
                if (isPaused)
                    return;

                readStatisticsTimer.Stop();
                try
                {
                    // GetStatistics is inherited. Its failures feed the same CheckIndex switch and
                    // bad-read counter as the event timer, so a statistics error also forces an
                    // index re-check.
                    GetStatistics();
                }
                catch (Exception)
                {
                    eventMode = EventMode.CheckIndex;
                    badReadCount++;
                    if (badReadCount > 5)
                    {
                        NewEvent(new InternalEvent(segmentGuid, InternalEventType.LastExchangeTimeExpired,
                            DateTime.Now));
                    }
                }

                readStatisticsTimer.Start();
            }
        }

        /// <summary>
        /// Callback таймера опроса состояний раздела
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void readPartitionStateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (lockObj)
            {
                // The refresh runs only in Monitoring, so it adds no reads during a journal
                // download or an index re-check. Returning here skips the Stop call, so the timer
                // tries again four seconds later.
                if (isPaused || eventMode != EventMode.Monitoring)
                    return;

                readPartitionStateTimer.Stop();
                try
                {
                    // Fresh inner arrays each tick keep the copy sent below apart from the next
                    // tick's data, because Clone copies only the outer array. Entries 0..11 stay
                    // zero and only entry 12 is filled.
                    for (int i = 0; i < partitionsCount; i++)
                    {
                        partitionStateVector[i] = new byte[partitionStateVectorsCount];
                    }

                    // Vector[12] read
                    for (int j = 12; j < 13; j++)
                    {
                        byte[] mask = new byte[1];
                        // Only the byte at 0xEC is read; it is vector 12 (0xe0 + 12) of the range
                        // that startup reads in full.
                        var message = Read(GetAddres(), 1, 0xEC, DataMapType._byte);
                        if (message == null || message.Data == null)
                            throw new ReadAddapterException();
                        byte[] data = message.Data;
                        Array.Copy(data, 0, mask, 0, 1);

                        for (int i = 0; i < partitionsCount; i++)
                        {
                            if (j == 0)
                                partitionStateVector[i] = new byte[partitionStateVectorsCount];

                            // Partition i takes the bit DataMap.mask1[i] of the single byte; i / 8
                            // is 0 for all eight partitions.
                            if ((mask[i / 8] & DataMap.mask1[i % 8]) > 0)
                                partitionStateVector[i][j] = 1;
                            else
                                partitionStateVector[i][j] = 0;
                        }
                    }

                    // копия: свипер хранит полученный массив для сравнения со следующим опросом, а ридер заполняет свой заново
                    manager.InitialBreakStateEvent(segmentGuid, (byte[][])partitionStateVector.Clone(), InitialStateEventType.Partition);
                }
                catch (Exception)
                {
                    eventMode = EventMode.CheckIndex;
                    badReadCount++;
                    if (badReadCount > 5)
                    {
                        NewEvent(new InternalEvent(segmentGuid, InternalEventType.LastExchangeTimeExpired,
                            DateTime.Now));
                    }
                }

                readPartitionStateTimer.Start();
            }
        }

        /// <summary>
        /// Запуск ридера
        /// </summary>
        /// <returns></returns>
        public override bool Start()
        {
            // The dialog stays on screen during the blocking initial read and is hidden on both
            // the success and the failure path.
            using (DeviceStateReaderStartDialog dialog = new DeviceStateReaderStartDialog())
            {
                dialog.IsAllowed = true;
                dialog.Show();
                dialog.Refresh();
                try
                {
                    isStarted = true;
                    // customNodeGuid is later the target of the periodic SyncTime command. It
                    // stays Guid.Empty when no controller node exists for the segment.
                    customNodeGuid = Guid.Empty;
                    CustomTreeNode node = dataController.GetSegmentControllerNode(this, segmentGuid);
                    if (node != null)
                        customNodeGuid = node.Guid;
                    // The initial read runs on a thread-pool thread through BeginInvoke while this
                    // thread waits in 200 ms slices. EndInvoke then returns its result or rethrows
                    // its exception into the catch below.
                    SynchroGetInitialState del = SynchroGetInitialStateFunction;
                    IAsyncResult r = del.BeginInvoke(null, null);
                    while (!r.AsyncWaitHandle.WaitOne(200, true))
                    {
                    }

                    bool res = del.EndInvoke(r);

                    // Timers start and the pause flag clears only when the result is true.
                    // SynchroGetInitialStateFunction returns true or throws, so failure arrives
                    // through the catch.
                    if (res)
                    {
                        lock (lockObj)
                        {
                            timer.Start();
                            readPartitionStateTimer.Start();
                            readStatisticsTimer.Start();
                            isPaused = false;
                            NewEvent(new InternalEvent(segmentGuid, InternalEventType.Initialize, DateTime.Now));
                        }
                    }
                    dialog.Hide();
                    return res;
                }
                catch (Exception)
                {
                    // A failed start leaves the timers stopped, reports the exchange as expired
                    // and logs a localized error.
                    isStarted = false;
                    dialog.Hide();
                    NewEvent(new InternalEvent(segmentGuid, InternalEventType.LastExchangeTimeExpired, DateTime.Now));
                    ApplicationManager.Instance.GetLogger().Error(Localization.LocString.KeyToString("@+DeviceStateReaderID1042"), true);
                    return false;
                }
            }
        }

        /// <summary>
        /// Запуск ридера с определенным индексом в регистронакопителе
        /// </summary>
        /// <param name="lastEventInDB"></param>
        /// <returns></returns>
        public override bool Start(int lastEventInDB)
        {
            // The stored index is ignored; the ring position always comes from the device in
            // SynchroGetInitialStateFunction.
            return Start();
        }

        /// <summary>
        /// Остановка ридера
        /// </summary>
        public override void Stop()
        {
            // Like Pause, this only sets isPaused and stops the timers; a tick already waiting on
            // lockObj sees the flag and returns. It differs only in the event raised, which is
            // sent after the lock is released.
            lock (lockObj)
            {
                isPaused = true;
                timer.Stop();
                readPartitionStateTimer.Stop();
                readStatisticsTimer.Stop();
            }
            NewEvent(new InternalEvent(segmentGuid, InternalEventType.Stoped, DateTime.Now));
        }

        /// <summary>
        /// Установка на паузу
        /// </summary>
        public override void Pause()
        {
            lock (lockObj)
            {
                isPaused = true;
                timer.Stop();
                readPartitionStateTimer.Stop();
                readStatisticsTimer.Stop();
                NewEvent(new InternalEvent(segmentGuid, InternalEventType.Pause, DateTime.Now));
            }
        }

        /// <summary>
        /// Снятие с паузы
        /// </summary>
        public override void Resume()
        {
            lock (lockObj)
            {
                // Nothing happens unless the reader is paused, so calling this on a running reader
                // raises no second Initialize event. eventMode and the counters are kept, so
                // reading continues where it stopped.
                if (isPaused)
                {
                    isPaused = false;
                    timer.Start();
                    readPartitionStateTimer.Start();
                    readStatisticsTimer.Start();
                    NewEvent(new InternalEvent(segmentGuid, InternalEventType.Initialize, DateTime.Now));
                }
            }
        }

        /// <summary>
        /// Запуск чтения регистронакопителя устройства
        /// </summary>
        public override void ReadAllEventsStart()
        {
            lock (lockObj)
            {
                // A journal download reads backwards from lastEvent, two events per tick at 50 ms,
                // and eventsCount counts the events read so far. Setting the mode through the
                // property makes Journal the mode that CheckIndex restores after an error.
                timer.Stop();
                eventsCount = 0;
                timer.Interval = fastInterval;
                EventMode = EventMode.Journal;
                timer.Start();
            }
        }

        /// <summary>
        /// Остановка чтения регистронакопителя устройства
        /// </summary>
        public override void ReadAllEventsStop()
        {
            lock (lockObj)
            {
                // The main timer keeps running, so the next tick simply continues in Monitoring at
                // 1000 ms. ReadMonitoring may switch back to 50 ms if a backlog is pending.
                timer.Interval = defaultInterval;
                EventMode = EventMode.Monitoring;
            }
        }
        /// <summary>
        /// Считывание состояния
        /// </summary>
        /// <returns></returns>
        public override StateReaderState GetState()
        {
            // isPaused is checked first, and Stop also sets it, so a stopped reader and a paused
            // one both report Paused. Stoped is returned only before any start or after a failed
            // one.
            if (isPaused)
                return StateReaderState.Paused;

            if (isStarted)
                return StateReaderState.Started;

            return StateReaderState.Stoped;
        }

        /// <summary>
        /// Возвращает парсер событий ридера
        /// </summary>
        /// <returns></returns>
        public override IHWEventParser GetHWEventParser()
        {
            return new BaseHWEventParser();
        }

        /// <summary>
        /// Возвращает менеджер ридера
        /// </summary>
        /// <returns></returns>
        public override IBaseHWEventManager GetManager()
        {
            return manager;
        }

        /// <summary>
        /// Возвращает адаптер ридера
        /// </summary>
        /// <returns></returns>
        public override IAdapter GetAdapter()
        {
            return adapter;
        }

        /// <summary>
        /// Устанавливает адаптер ридера
        /// </summary>
        /// <param name="adapter"></param>
        public override void SetAdapter(IAdapter adapter)
        {
            lock (lockObj)
            {
                this.adapter = adapter;
            }
        }

        /// <summary>
        /// Возвращает максимальное количество событий регистронакопителя данного ридера
        /// </summary>
        /// <returns></returns>
        public override ushort GetMaxEvents()
        {
            return maxEvents;
        }

        /// <summary>
        /// Возвращает GUID ридера
        /// </summary>
        /// <returns></returns>
        public override Guid GetSegment()
        {
            return segmentGuid;
        }

        /// <summary>
        /// Делегат для синхронного считывания и отправки начальных значений датчиков и ключей
        /// </summary>
        /// <returns></returns>
        public delegate bool SynchroGetInitialState();

        /// <summary>
        /// Метод для синхронного считывания начальных значений датчиков и ключей
        /// </summary>
        /// <returns></returns>
        private bool SynchroGetInitialStateFunction()
        {
            // The mode is reset through the setter, so recovery from Journal or CheckIndex resumes
            // plain monitoring.
            EventMode = EventMode.Monitoring;
            // читање индекса последнего критического события
            if (!isPaused)
            {
                BaseMessage message = Read(GetAddres(), 2, 0xb, DataMapType._byte);
                if (message == null || message.Data == null)
                    throw new ReadAddapterException();

                byte[] data = message.Data;
                // The two bytes at 0xb are read little-endian and cut to 15 bits: {0x10, 0x80}
                // gives 0x8010 & 0x7fff = 16. lastEvent is the ring position of the next event to
                // read, so the newest existing one is 15; for 0, (0 - 1) & mask wraps to 32767.
                lastEvent = (ushort)((data[0] | data[1] << 8) & mask);
                NewEvent(new InternalEvent(segmentGuid, InternalEventType.LastCriticalEvent, 
                    DateTime.Now, ((lastEvent - 1) & mask).ToString()));
                // Zero makes the next ReadMonitoring re-read the index and count events written
                // since lastEvent. While paused, the index read is skipped and lastEvent keeps its
                // old value.
                newEventsCount = 0;
            }

            // 224(0xe0) - 236(0xec) - вектора состояний разделов считывается блоками 1 байт с ap устройства
            int num = partitionStateVectorsOffset;
            // Thirteen single-byte reads cover 0xe0..0xec. Byte i becomes entry i of every
            // partition's vector, and the i == 0 pass allocates those vectors.
            for (int i = 0; i < partitionStateVectorsCount; i++)
            {
                byte[] mask = new byte[1];
                //Считывание определенного количества байт с данным смещением
                BaseMessage message = Read(GetAddres(), 1, num++, DataMapType._byte);
                if (message == null || message.Data == null)
                    throw new ReadAddapterException();
                byte[] data = message.Data;
                Array.Copy(data, 0, mask, 0, 1);

                for (int j = 0; j < partitionsCount; j++)
                {
                    if (i == 0)
                        partitionStateVector[j] = new byte[partitionStateVectorsCount];

                    if ((mask[(j) / 8] & DataMap.mask1[(j) % 8]) > 0)
                        partitionStateVector[j][i] = 1;
                    else
                        partitionStateVector[j][i] = 0;
                }
            }

            manager.InitialStateEvent(segmentGuid, partitionStateVector, InitialStateEventType.Partition);

            // 27(0x1b) - адрес(0) вектора состояния реле
            // 28(0x1c) - адрес(1) вектора состояния реле
            num = relayGroupStateVectorsOffset;
            for (int i = 0; i < relayGroupStateVectorsCount; i++)
            {
                BaseMessage message = Read(GetAddres(), 1, num++, DataMapType._byte);
                if (message == null || message.Data == null)
                    throw new ReadAddapterException();
                byte[] data = message.Data;
                // Both relay groups read their bit from data[0]; the i == 0 pass allocates their
                // one-entry vectors.
                for (int j = 0; j < relayGroupCount; j++)
                {
                    if (i == 0)
                        relayGroupStateVector[j] = new byte[relayGroupStateVectorsCount];

                    if ((data[(j) / 8] & DataMap.mask1[(j) % 8]) > 0)
                        relayGroupStateVector[j][i] = 1;
                    else
                        relayGroupStateVector[j][i] = 0;
                }
            }

            manager.InitialStateEvent(segmentGuid, relayGroupStateVector, InitialStateEventType.RelayGroup);
            return true;
        }
        /// <summary>
        /// Чтение срочных событий устройства
        /// </summary>
        private void ReadMonitoring()
        {
            // Если регистронакопитель пуст
            if (newEventsCount == 0)
            {
                // The index is re-read only once the known backlog is used up, so a burst of
                // events costs one index read followed by event reads.
                BaseMessage message = adapter.ReadRAM(GetAddres(), 2, 0xb);
                if (message == null ||
                message.Data == null ||
                message.Data.Length != 2)
                    throw new ReadAddapterException();

                byte[] data = message.Data;
                lastIndex = (ushort)((data[0] | data[1] << 8) & mask);

                // The index runs over 0..32767 and wraps around. For example, lastEvent 32766 and
                // lastIndex 2 give 2 + 32767 + 1 - 32766 = 4 new events: 32766, 32767, 0 and 1.
                if (lastIndex < lastEvent)
                    newEventsCount = (lastIndex + mask + 1) - lastEvent;
                else
                    newEventsCount = lastIndex - lastEvent;

                if (newEventsCount > 0)
                    NewEvent(new InternalEvent(segmentGuid, InternalEventType.LastCriticalEvent, DateTime.Now, ((lastIndex - 1) & mask).ToString()));
            }

            if (newEventsCount > 0)
            {
                // With more than one event pending, two are read in one request at 50 ms per tick,
                // and lastEvent and newEventsCount move by two (here and below). A single pending
                // event is read alone, so the read never goes past lastIndex.
                if (newEventsCount > 1)
                {
                    if (timer.Interval != fastInterval)
                        timer.Interval = fastInterval;

                    descList = ReadDoubleEvent(lastEvent, eventMode);
                    lastEvent = (ushort)((lastEvent + 1) & mask);
                    newEventsCount--;
                }
                else
                    descList = ReadEvent(lastEvent, 1, eventMode);

                lastEvent = (ushort)((lastEvent + 1) & mask);
                newEventsCount--;
            }
            else
            {
                // When idle, the interval drops back to 1000 ms. If the SynchroTime parameter is
                // true (its default here), a time sync is sent at most once every 600 seconds.
                // lastSyncTime starts at MinValue, so the first idle tick syncs.
                if (timer.Interval != defaultInterval)
                    timer.Interval = defaultInterval;

                // Синхронизация времени в приборе
                if (Telvanor.Configuration.Configuration.Instance.GetBoolParameter("SynchroTime", true))
                {
                    if ((DateTime.Now - lastSyncTime).TotalSeconds > 600)
                    {
                        SyncTime command = new SyncTime("");
                        command.ProcessCommand(customNodeGuid, new BaseParams());
                        lastSyncTime = DateTime.Now;
                    }
                }
            }
        }

        /// <summary>
        /// Метод чтения одного события устройством
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        private List<CustomEventDescriptor> ReadEvent(ushort index, int count, EventMode mode)
        {
            List<CustomEventDescriptor> list = new List<CustomEventDescriptor>();
            for (int i = 0; i < count; i++)
            {
                // Each event is a 16-length block in a 256-slot ring starting at address 4096, and
                // the index is reduced modulo 256. For example, index 300 gives slot 44 and
                // address 16 * 44 + 4096 = 4800. The parser still receives the unreduced index.
                BaseMessage message = Read(GetAddres(), 16, 
                    16 * ((index + i) % maxEvents) + 4096, DataMapType._word);
                if (message == null ||
                    message.Data == null ||
                    message.Data.Length != 16)
                {
                    ApplicationManager.Instance.GetLogger().Error("Ошибка чтения события {0}", false,
                        (index + i) % maxEvents);
                    throw new ReadAddapterException();
                }
                SegmentEvent segEvent = GetHWEventParser().GetEvent(segmentGuid,
                    index + i, message.Data);
                segEvent.EventMode = mode;
                list.Add(segEvent);
            }
            return list;
        }

        /// <summary>
        /// Метод Чтения двух событий за раз
        /// </summary>
        /// <param name="index"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        private List<CustomEventDescriptor> ReadDoubleEvent(ushort index, EventMode mode)
        {
            List<CustomEventDescriptor> list = new List<CustomEventDescriptor>();

            // Если читается последнее событие, считывается с новым индексом
            if (index % maxEvents == 255)
            {
                // Если читается регистронакопитель
                if (mode == EventMode.Journal)
                    list.AddRange(ReadEvent((ushort)(index + 1), 1, mode));

                list.AddRange(ReadEvent(index, 1, mode));

                if (mode == EventMode.Monitoring)
                    list.AddRange(ReadEvent((ushort)(index + 1), 1, mode));

                return list;
            }

            // One request covers slots index and index + 1: bytes 0..15 hold the first event and
            // bytes 16..31 the second.
            BaseMessage message = Read(GetAddres(), 32, 16 * (index % maxEvents) + 4096,
                DataMapType._word);
            if (message == null ||
                    message.Data == null ||
                    message.Data.Length != 32)
            {
                ApplicationManager.Instance.GetLogger().Error("Ошибка чтения события {0}", false,
                    index % maxEvents);
                throw new ReadAddapterException();
            }

            // В регистронакопителе считывается первое из двух событий
            if (mode == EventMode.Journal)
            {
                byte[] data = new byte[16];
                Array.Copy(message.Data, 16, data, 0, 16);
                SegmentEvent segEvent_1 = GetHWEventParser().GetEvent(segmentGuid, index + 1, data);
                segEvent_1.EventMode = mode;

                // Затычка для критических событий, на которые приходит 7 раздел
                if (segEvent_1.PartitionNumber > 8)
                {
                    segEvent_1.PartitionNumber = 0;
                    segEvent_1.PartitionDescription = "";
                }

                list.Add(segEvent_1);
            }           

            SegmentEvent segEvent = GetHWEventParser().GetEvent(segmentGuid, index, message.Data);
            segEvent.EventMode = mode;
            list.Add(segEvent);

            if (mode == EventMode.Monitoring)
            {
                byte[] data = new byte[16];
                Array.Copy(message.Data, 16, data, 0, 16);
                SegmentEvent segEvent_1 = GetHWEventParser().GetEvent(segmentGuid, index + 1, data);
                segEvent_1.EventMode = mode;
                list.Add(segEvent_1);
            }

            return list;
        }

        /// <summary>
        /// Метод для проверки индекса регистронакопителя
        /// </summary>
        private void CheckIndex()
        {
            // чтение индекса последнего события
            BaseMessage message = adapter.ReadRAM(GetAddres(), 2, 0xb);
            if (message == null ||
                message.Data == null ||
                message.Data.Length != 2)
                throw new ReadAddapterException();

            byte[] data = message.Data;
            lastIndex = (ushort)((data[0] | data[1] << 8) & mask);
            // This restores the mode that was active before the failure (Monitoring or Journal).
            // The backlog is then recomputed with the same wraparound rule as ReadMonitoring,
            // which feeds the recovery check in timer_Elapsed on the next tick.
            EventMode = lastEventMode;
            if (lastIndex < lastEvent)
                newEventsCount = (lastIndex + mask + 1) - lastEvent;
            else
                newEventsCount = lastIndex - lastEvent;
        }

        /// <summary>
        /// Метод для чтения содержимого регистронакопителя за раз
        /// </summary>
        private void ReadJournal()
        {
            // Чтение регистронакопителя
            if (eventsCount < 255)
            {
                if (timer.Interval != fastInterval)
                    timer.Interval = fastInterval;

                // The start steps back two slots per tick from lastEvent: lastEvent 10 reads 8..9,
                // then 6..7, and so on. A negative start wraps under the 15-bit mask, so lastEvent
                // 0 gives 32766.
                int start = (lastEvent - 2 - eventsCount) & mask;

                descList = ReadDoubleEvent((ushort)start, eventMode);

                eventsCount += 2;

                // When start reaches 1, the pair 1..2 would leave event 0 unread, so it is read on
                // its own and counted.
                if (start == 1)
                {
                    List<CustomEventDescriptor> list = ReadEvent(0, 1, eventMode);
                    descList.AddRange(list);
                    eventsCount += 1;
                }
            }
            else
            {
                // Установка на фоновое чтение
                EventMode = EventMode.Monitoring;
                // Once eventsCount reaches 255 the download ends by itself: the setter returns
                // both mode fields to Monitoring and the normal interval resumes.
                timer.Interval = defaultInterval;
            }
        }
    }
}
