/*
 * Queues hardware events and initial-state snapshots from any thread and delivers them to
 * subscribers on one BackgroundWorker thread. Each enqueue method locks its own queue and sets one
 * shared ManualResetEvent. The worker wakes on that signal and resets it. It then takes at most
 * one initial-state task, one break-state task and one event, and sets the signal again while any
 * of those queues still holds items. Internal events get parser data, go through the overridable
 * SaveEvents hook, and are published without their save-only members, with each subscriber called
 * separately and its exceptions logged. The file also holds StatisticsDescription, which parses a
 * counter frame and derives a packet rate from the previous snapshot.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Core;
using Core.Events;
using DataManager;
using Crad.Utils;
using Core.tree.TreeBuilders;
using Engine.EventParser;

namespace Engine.Events {
    public class HWEventManager4 : IBaseHWEventManager, IDisposable {
        public event Action<IEnumerable<CustomEventDescriptor>> GotEvent;
        public event Action<Guid, byte[][], InitialStateEventType> AcceptInitialState;
        public event Action<Guid, byte[][], InitialStateEventType> AcceptInitialBreakState;
        /// <summary>
        /// Pending initial-state tasks. Each entry has a null handler until the worker copies it
        /// once per subscriber.
        /// </summary>
        private readonly Queue<InitialStateTaskDescription> m_InitialStateQueue = new Queue<InitialStateTaskDescription>();
        private readonly Queue<InitialStateTaskDescription> m_BreakInitialStateQueue = new Queue<InitialStateTaskDescription>();
        private readonly object m_SyncRoot = new object();
        private readonly Queue<CustomEventDescriptor> m_NewEventQueue;
        /// <summary>
        /// One manual-reset signal shared by all three queues. It stays set until the worker resets
        /// it, so a Set from a producer is not lost while the worker is busy.
        /// </summary>
        private readonly ManualResetEvent m_NewListEvent;
        private readonly BackgroundWorker m_BackGroundWorker;
        private bool m_Disposed;

        public HWEventManager4() {
            m_NewEventQueue = new Queue<CustomEventDescriptor>();
            m_NewListEvent = new ManualResetEvent(false);
            m_BackGroundWorker = new BackgroundWorker();
            m_BackGroundWorker.WorkerReportsProgress = true;
            m_BackGroundWorker.WorkerSupportsCancellation = true;
            // DoWork runs the whole delivery loop, so subscribers are called on the worker thread,
            // never on the thread that queued the item.
            m_BackGroundWorker.DoWork += DoWork;
        }

        /// <summary>
        /// Makes Start launch the worker once. RunWorkerAsync throws if the worker is already busy.
        /// </summary>
        private bool m_Started;
        /// <summary>
        /// Callable before Start. Items simply wait in the queue. A null event is logged and
        /// dropped.
        /// </summary>
        public void NewEvent(CustomEventDescriptor eventMsg) {
            if (eventMsg == null) {
                ApplicationManager.Instance.GetLogger().Error(".NewEvent: incorrect event object", new object[0]);
                return;
            }

            lock (m_NewEventQueue) {
                m_NewEventQueue.Enqueue(eventMsg);
                m_NewListEvent.Set();
            }
        }
        /// <summary>
        /// A null collection is ignored without logging, while null items inside it are logged and
        /// skipped.
        /// </summary>
        public void NewEvent(IEnumerable<CustomEventDescriptor> eventMsgs) {
            if (eventMsgs == null) return;
            lock (m_NewEventQueue) {
                foreach (CustomEventDescriptor msg in eventMsgs) {
                    CustomEventDescriptor _msg = msg;
                    if (_msg == null) {
                        ApplicationManager.Instance.GetLogger().Error(".NewEvent: incorrect event object", new object[0]);
                        continue;
                    }
                    m_NewEventQueue.Enqueue(_msg);
                }
                // Count covers the whole queue, so an all-null batch still signals if earlier
                // items are pending.
                if (m_NewEventQueue.Count > 0)
                    m_NewListEvent.Set();
            }
        }
        public void Start() {
            if (m_Started) return;
            m_Started = true;
            m_BackGroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs until m_Disposed is set. Each wake-up handles at most one item per queue, in the
        /// order initial state, break state, then events.
        /// </summary>
        private void DoWork(object sender, DoWorkEventArgs e) {
            while (!m_Disposed) {
                // The one-second timeout makes the loop recheck m_Disposed even when nothing is
                // signalled.
                if (!m_NewListEvent.WaitOne(1000)) continue;
                // Resetting before the queues are drained means a Set that arrives during
                // processing survives to the next pass. The reset is skipped once Dispose has
                // closed the handle.
                if (!m_NewListEvent.SafeWaitHandle.IsClosed && !m_NewListEvent.SafeWaitHandle.IsInvalid) {
                    m_NewListEvent.Reset();
                }
                ProcessInitialStateTasks();
                ProcessInitialBreakStateTasks();
                Notify();
            }
        }

        private void Notify() {
            var events = new List<CustomEventDescriptor>();
            lock (m_NewEventQueue) {
                if (m_NewEventQueue.Count == 0) return;
                // One event per pass. For example, three queued events take three passes, each
                // setting the signal again until the last one is taken.
                events.Add(m_NewEventQueue.Dequeue());
                if (m_NewEventQueue.Count > 0)
                    m_NewListEvent.Set();
            }

            // If description setup fails, the error is logged and the events are still saved and
            // published.
            try {
                SetEventDescription(events);
            } catch (Exception ex) {
                ApplicationManager.Instance.GetLogger().Error(".Notify", ex);
            }

            // SaveEvents receives every event, including save-only ones.
            SaveEvents(events);

            // If every event is save-only, subscribers are still called, with an empty array.
            PublishEvent(events.Where(x => !x.IsSaveOnly()).ToArray());
        }

        private void PublishEvent(IEnumerable<CustomEventDescriptor> eventMsgs) {
            if (eventMsgs == null) return;
            // A snapshot of the delegate is taken so that unsubscribing during delivery does not
            // affect this pass.
            var handler = GotEvent;
            if (handler == null) return;
            foreach (var @delegate in handler.GetInvocationList()) {
                var @event = @delegate as Action<IEnumerable<CustomEventDescriptor>>;
                if (@event == null) continue;
                // Called synchronously. Each subscriber gets its own wrapper and its own copy of
                // the array, so one throwing handler does not stop the others.
                SafePublishEvent(new EventToInvoke1(eventMsgs, @event));
            }
        }
        /// <summary>
        /// Exceptions are logged, not rethrown. The wrapper is disposed afterwards, which clears
        /// its handler. A state of any other type is ignored.
        /// </summary>
        private void SafePublishEvent(object state) {
            if (state == null)
                throw new ArgumentNullException("state");

            var data = state as EventToInvoke1;
            if (data == null) return;
            try {
                data.Handler.Invoke(data.Messages);
            } catch (Exception ex) {
                ApplicationManager.Instance.GetLogger().Error(".SafePublishEvent", ex);
            } finally {
                data.Dispose();
            }
        }
        /// <summary>
        /// Empty hook that subclasses can override. It is called before publishing, on the worker
        /// thread.
        /// </summary>
        protected virtual void SaveEvents(ICollection<CustomEventDescriptor> items) {
        }

        private static void SetEventDescription(IEnumerable<CustomEventDescriptor> events) {
            if (events == null)
                throw new ArgumentNullException("events");

            var internalEvents = events.Where(x => x is InternalEvent).Cast<InternalEvent>().ToArray();
            if (!ArrayUtils.ArrayAny(internalEvents)) return;

            // Falls back to SystemArchive when there is no data model or it has no tree builder.
            var treeBuilder = ApplicationManager.Instance.GetDataModel() == null ? null : ApplicationManager.Instance.GetDataModel().GetTreeBuilder();
            var builderType = treeBuilder == null ? BuilderTypeEnum.SystemArchive : treeBuilder.GetBuilderType();
            var factory = ApplicationManager.Instance.GetEventParserFactory();
            foreach (var customEventDescriptor in internalEvents) {
                var parser = factory.GetEventParser(customEventDescriptor.GetEventType(), builderType, null);
                // An event with no parser keeps its existing ParserID and EventDescriptionKey.
                if (parser == null) continue;
                // The ID is looked up by the parser's runtime class name, not by the event type.
                customEventDescriptor.ParserID = factory.GetEventParserID(parser.GetType().Name);
                customEventDescriptor.EventDescriptionKey = parser.GetEventDescriptionKey(customEventDescriptor);
            }
        }

        /// <summary>
        /// stateVectors is stored by reference, not copied. The handler stays null here and is
        /// filled in per subscriber by New.
        /// </summary>
        public void InitialStateEvent(Guid segmentGuid, byte[][] stateVectors, InitialStateEventType type) {
            lock (m_InitialStateQueue) {
                m_InitialStateQueue.Enqueue(new InitialStateTaskDescription(segmentGuid, stateVectors, type, null));
                m_NewListEvent.Set();
            }
        }
        /// <summary>
        /// Takes one task per pass. If the task has no subscribers, it is dequeued and dropped.
        /// </summary>
        private void ProcessInitialStateTasks() {
            InitialStateTaskDescription task;
            lock (m_InitialStateQueue) {
                if (m_InitialStateQueue.Count == 0)
                    return;
                task = m_InitialStateQueue.Dequeue();
                if (m_InitialStateQueue.Count > 0)
                    m_NewListEvent.Set();
            }
            var subs = AcceptInitialState;
            if (subs == null) return;
            foreach (var @delegate in subs.GetInvocationList()) {
                var sub = @delegate as Action<Guid, byte[][], InitialStateEventType>;
                if (sub == null) continue;
                // New reuses the same StateVectors array, so every subscriber sees the same jagged
                // array.
                SafePublishInitial(task.New(sub));
            }
        }
        private void SafePublishInitial(object state) {
            if (state == null)
                throw new ArgumentNullException("state");

            var data = state as InitialStateTaskDescription;
            if (data == null) return;
            try {
                data.Handler.Invoke(data.SegmentGuid, data.StateVectors, data.Type);
            } catch (Exception ex) {
                ApplicationManager.Instance.GetLogger().Error(".SafePublishInitial", ex);
            } finally {
                data.Dispose();
            }
        }

        /// <summary>
        /// Same as InitialStateEvent, but uses its own queue, which is delivered to
        /// AcceptInitialBreakState.
        /// </summary>
        public void InitialBreakStateEvent(Guid segmentGuid, byte[][] stateVectors, InitialStateEventType type) {
            lock (m_BreakInitialStateQueue) {
                m_BreakInitialStateQueue.Enqueue(new InitialStateTaskDescription(segmentGuid, stateVectors, type, null));
                m_NewListEvent.Set();
            }
        }
        /// <summary>
        /// Same shape as ProcessInitialStateTasks. It runs after it within each pass.
        /// </summary>
        private void ProcessInitialBreakStateTasks() {
            InitialStateTaskDescription task;
            lock (m_BreakInitialStateQueue) {
                if (m_BreakInitialStateQueue.Count == 0)
                    return;
                task = m_BreakInitialStateQueue.Dequeue();
                if (m_BreakInitialStateQueue.Count > 0)
                    m_NewListEvent.Set();
            }
            var subs = AcceptInitialBreakState;
            if (subs == null) return;
            foreach (var @delegate in subs.GetInvocationList()) {
                var sub = @delegate as Action<Guid, byte[][], InitialStateEventType>;
                if (sub == null) continue;
                SafePublishInitial(task.New(sub));
            }
        }

        #region IDisposable Members
        public void Dispose() {
            try {
                Dispose(true);
            } finally {
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// m_Disposed is set first, so repeated calls return at once and the worker loop sees it.
        /// When disposing is false, only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (m_Disposed) {
                return;
            }
            m_Disposed = true;
            if (!disposing) return;
            // Subscribers are cleared before the queues. A task the worker dequeues after this
            // finds no handler and is dropped.
            ClearEvents();
            lock (m_SyncRoot) {
                m_NewEventQueue.Clear();
                m_InitialStateQueue.Clear();
                m_BreakInitialStateQueue.Clear();
            }

            // Wakes the worker so it sees m_Disposed without waiting out the one-second timeout.
            m_NewListEvent.Set();

            // CancelAsync only sets CancellationPending. The loop itself ends through m_Disposed.
            m_BackGroundWorker.CancelAsync();

            m_BackGroundWorker.DoWork -= DoWork;
            // Closed after the Set. DoWork checks IsClosed before resetting.
            m_NewListEvent.Close();
        }

        private void ClearEvents() {
            GotEvent = null;
            AcceptInitialBreakState = null;
            AcceptInitialState = null;
        }
        #endregion

        /// <summary>
        /// Holds one delegate. Dispose clears it once and then calls DisposeManagedResources, after
        /// which Handler returns default(T0), so each wrapper is single-use.
        /// </summary>
        private abstract class Disposable<T0> : IDisposable {
            private bool disposed;
            private T0 handler;

            protected abstract void DisposeManagedResources();

            public T0 Handler {
                get { return handler; }
            }

            protected void SetHandler(T0 newHandler) {
                handler = newHandler;
            }

            #region IDisposable Members

            public void Dispose() {
                try {
                    Dispose(true);
                } finally {
                    GC.SuppressFinalize(this);
                }
            }

            private void Dispose(bool disposing) {
                if (!disposed) {
                    disposed = true;
                    if (!disposing) return;
                    SetHandler(default(T0));
                    DisposeManagedResources();
                }
            }

            #endregion
        }

        /// <summary>
        /// Pairs one subscriber with the events it is to receive in one publish call.
        /// </summary>
        private sealed class EventToInvoke1 : Disposable<Action<IEnumerable<CustomEventDescriptor>>> {
            public EventToInvoke1(IEnumerable<CustomEventDescriptor> eventMsgs, Action<IEnumerable<CustomEventDescriptor>> handler) {
                //copy events
                if (eventMsgs == null)
                    throw new ArgumentNullException("eventMsgs");

                if (handler == null)
                    throw new ArgumentNullException("handler");

                // Shallow copy: later changes to the source sequence do not reach the handler, but
                // the descriptor objects are shared.
                Messages = eventMsgs.Select(x => x).ToArray();
                SetHandler(handler);
            }

            public IEnumerable<CustomEventDescriptor> Messages;

            protected override void DisposeManagedResources() {
            }
        }

        /// <summary>
        /// Carries a segment Guid, state vectors and type, plus one subscriber. The queued copy has
        /// a null handler.
        /// </summary>
        private sealed class InitialStateTaskDescription : Disposable<Action<Guid, byte[][], InitialStateEventType>> {
            public Guid SegmentGuid;
            public byte[][] StateVectors;
            public InitialStateEventType Type;

            public InitialStateTaskDescription(Guid segmentGuid, byte[][] stateVectors, InitialStateEventType type, Action<Guid, byte[][], InitialStateEventType> handler) {
                SegmentGuid = segmentGuid;
                StateVectors = stateVectors;
                Type = type;
                SetHandler(handler);
            }

            /// <summary>
            /// Copies the data fields with a new handler, sharing the same StateVectors reference.
            /// </summary>
            public InitialStateTaskDescription New(Action<Guid, byte[][], InitialStateEventType> handler) {
                return new InitialStateTaskDescription(SegmentGuid, StateVectors, Type, handler);
            }

            protected override void DisposeManagedResources() {
            }
        }
    }

    /// <summary>
    /// Snapshot of a statistics frame. Rates come from the difference to the previous snapshot.
    /// </summary>
    public class StatisticsDescription {
        private byte[] arr;
        private DateTime dt;
        private int error;
        private int l2Received;
        private int overflow;
        private double packs;
        private double packsPerSecond;
        private int recieved;
        private int transmitted;
        private double mid = -1;
        /// <summary>
        /// data must hold at least 20 bytes. Counters are big-endian byte pairs, for example
        /// data[0]=1 and data[1]=2 give 258.
        /// </summary>
        public StatisticsDescription(byte[] data, StatisticsDescription lastDescription) {
            this.dt = DateTime.Now;
            this.arr = new byte[data.Length];
            Array.Copy(data, this.arr, data.Length);
            this.error = 256 * data[0] + data[1];
            this.l2Received = 256 * data[10] + data[11];
            this.overflow = 256 * data[18] + data[19];
            this.recieved = 256 * data[12] + data[13];
            this.transmitted = 256 * data[14] + data[15];

            // With no previous snapshot, Packets and PackPercents stay 0.
            if (lastDescription == null)
                NewMethod();
            else
                this.CalcPackets(lastDescription);
        }

        private static void NewMethod() {
        }

        public DateTime Time {
            get { return this.dt; }
        }
        public int Transmission_errors {
            get { return this.error; }
        }
        public int Layer2_received {
            get { return this.l2Received; }
        }
        public int Backlog_overflows {
            get { return this.overflow; }
        }
        public int Layer3_received {
            get { return this.recieved; }
        }
        public int Layer3_transmitted {
            get { return this.transmitted; }
        }
        public double Packets {
            get { return this.packsPerSecond; }
        }
        public double PackPercents {
            get { return this.packs; }
        }

        private void CalcPackets(StatisticsDescription lastDescription) {
            // Minus binds tighter than &, so the 16-bit counter wrap is handled. For example,
            // going from 65530 to 5 gives -65525 & 65535 = 11.
            double receivedPackets = (double)(this.l2Received - lastDescription.Layer2_received & ushort.MaxValue);
            // Both times come from DateTime.Now in the constructors.
            double totalSeconds = (this.dt - lastDescription.Time).TotalSeconds;
            this.packsPerSecond = receivedPackets / totalSeconds;
            // Treats 225 per second as 100 percent. For example, 45 per second gives 20.
            this.packs = 100.0 * this.Packets / 225.0;
            if (this.mid == -1)
                this.mid = this.Packets;
            else
                this.mid = 0.9 * this.mid + 0.1 * this.Packets;
        }
    }
}
