/*
 * A status-strip item that charts and prints traffic load for a single selected segment. Once
 * RegisterInHWEventManager subscribes it, event batches arrive through NewEventsAsync, which may
 * run on any thread. That method queues only traffic and internal events, under a lock on the
 * queue. A one-second Windows Forms timer drains the queue on the UI thread, applying traffic
 * values and reset events that belong to the current segment. Segment selection comes from
 * ItemSelector; a change clears the chart, and hovering switches the text to a longer form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

using Telvanor.Configuration;
using Telvanor.GUI.Common.Controls.StatusPanel;
using Localization;
using Core;
using Core.Events;
using Engine;
using Engine.Managment;

namespace Telvanor.GUI.Management.Controls.StatusPanel
{
    public class ToolStripTrafficCounter : ToolStripPerformanceCounter, IHWEventSweeperInterface
    {
        private IBaseHWEventManager _hwEventManager;

        private void InitializeComponent()
        {
            ChartStyle.Size = new Size(25, 16);
            MouseEnter += OnMouseEnter;
            MouseLeave += OnMouseLeave;
        }

        private bool _showPercents = true;
        private Guid _currentSegment = Guid.Empty;


        /// <summary>
        /// The queue is shared between the event-manager thread and the timer, and every access
        /// locks it.
        /// </summary>
        private readonly Queue<CustomEventDescriptor> _eventQueue = new Queue<CustomEventDescriptor>();
        /// <summary>
        /// This is a Windows Forms timer, so Tick runs on the UI thread and may update Text and the
        /// chart directly.
        /// </summary>
        private readonly Timer _updateTimer = new Timer();

        public ToolStripTrafficCounter()
        {
            InitializeComponent();

            ItemSelector.Instance.TrafficSegmentSelected += OnSelectedSegment;

            _updateTimer.Tick += TimerTick;

            // The queue is drained once per second, so the display lags incoming traffic by up to
            // one second.
            _updateTimer.Interval = 1000;
            _updateTimer.Start();
        }

        private delegate void TrafficUpdateHandler(TrafficData newTrafficData);

        private void OnTrafficDataUpdate(TrafficData newTrafficData)
        {
            AddValue((float)newTrafficData.CurrentTrafficPercent);
            // The full text, with current, average and error figures, is shown only while the
            // pointer is over the item and the configuration flag is on. Otherwise only the
            // average percent is shown. A hover change is visible only after the next traffic
            // event for the segment.
            if (!_showPercents && Telvanor.Configuration.Configuration.Instance.GetBoolParameter(ConfigConsts.ArchiveShowHoursKey, false))
            {
                Text = string.Format(LocString.KeyToString(LocTable.StatusPanelTrafficCounterFullText),
                                     newTrafficData.CurrentTraffic, newTrafficData.CurrentTrafficPercent,
                                     newTrafficData.AvgTraffic, newTrafficData.AvgTrafficPercent,
                                     newTrafficData.ErrorsCount, newTrafficData.ErrorsPercent);
            } else
            {
                Text = string.Format(LocString.KeyToString(LocTable.StatusPanelTrafficCounterShortText),
                                    newTrafficData.AvgTrafficPercent);
            }
        }

        private void TrafficClear()
        {
            ClearChart();
            Text = string.Empty;
        }

        private void ProcessInternalEvent(InternalEvent hwEvent)
        {
            switch (hwEvent.EventType)
            {
                case InternalEventType.ResetTraffic:
                    TrafficClear();

                    break;
            }
        }

        private delegate void RefreshHandler();

        private void OnSelectedSegment(Guid newSegmentGuid)
        {
            // A repeated selection of the same segment is ignored, which keeps the chart and also
            // stops the broadcast below from echoing back and forth.
            if (_currentSegment == newSegmentGuid)
            {
                return;
            }
            TrafficClear();
            _currentSegment = newSegmentGuid;
            // The new selection is re-broadcast with this item as sender, so other listeners
            // follow and the overload below ignores its own echo.
            ItemSelector.Instance.OnTrafficSegmentSelected(this, new List<Guid> { _currentSegment }, false);
        }

        private void OnSelectedSegment(object sender, ICollection<Guid> guids, bool newValue)
        {
            if (sender == this)
            {
                return;
            }
            // An empty collection yields Guid.Empty, which clears the display and selects no real
            // segment.
            OnSelectedSegment(guids.FirstOrDefault());
        }

        #region IHWEventHandler implementation

        public void NewEvent(CustomEventDescriptor hwEvent)
        {
        }

        public void NewEvents(IEnumerable<CustomEventDescriptor> events)
        {
        }

        private void TimerTick(object sender, EventArgs e)
        {
            lock (_eventQueue)
            {
                // Returning early on an empty queue avoids a pass through the drain loop on idle
                // ticks.
                if (_eventQueue.Count == 0)
                {         
                    // No new events
                    return;
                }
                // The whole backlog is processed while the lock is held, so NewEventsAsync blocks
                // until this tick finishes.
                while (_eventQueue.Count > 0)
                {
                    CustomEventDescriptor hwEventDescr = _eventQueue.Dequeue();

                    try
                    {
                        TrafficEvent trafficEvent = hwEventDescr as TrafficEvent;

                        // Traffic for other segments is dequeued and dropped without effect;
                        // continue skips the internal-event check once the event is handled.
                        if (trafficEvent != null && _currentSegment == trafficEvent.GetSegment()) // TrafficEvent proceed
                        {
                            OnTrafficDataUpdate(trafficEvent.Value);
                            continue;
                        }

                        InternalEvent internalEvent = hwEventDescr as InternalEvent;

                        if (internalEvent != null
                            && _currentSegment == internalEvent.GetSegment())
                        {
                            ProcessInternalEvent(internalEvent);
                        }
                    } catch (Exception ex)
                    {
                        // A failing event is logged and the loop carries on with the rest of the
                        // queue.
                        ApplicationManager.Instance.GetLogger().Error(string.Format(Properties.Resources.StatusPanel_ProcessEventException,
                                                         GetType().Name), ex);
                    }
                }

            }
        }
  
        public void NewEventsAsync(IEnumerable<CustomEventDescriptor> events)
        {
            lock (_eventQueue)
            {
                foreach (var descr in events)
                {
                    var item = descr;
                    // Only the two event types that TimerTick acts on are queued, so other events
                    // do not build up in the queue.
                    if (item is TrafficEvent || item is InternalEvent)
                    {
                        _eventQueue.Enqueue(item);
                    }
                }
            }
        }

        public void BeforeProcess()
        {
            //nothing to do here
        }

        public void AfterProcess()
        {
            //nothing to do here
        }

        public void ObsoleteEvents(IEnumerable<CustomEventDescriptor> hwEvents)
        {
            //nothing to do here
        }

        public void InitialState(Guid segmentGuid, byte[][] states, InitialStateEventType type)
        {
        }

        public void InitialBreakState(Guid segmentGuid, byte[][] states, InitialStateEventType type)
        {
        }

        public void InitialStateAsync(Guid segmentGuid, byte[][] states, InitialStateEventType type)
        {
        }

        public void InitialBreakStateAsync(Guid segmentGuid, byte[][] states, InitialStateEventType type)
        {
        }

        public void BeforeInitStateEvent()
        {
            //nothing to do here
        }

        public void AfterInitStateEvent()
        {
            //nothing to do here
        }

        public void ClearEvents()
        {
        }

        #endregion

        #region ISynchronizeInvoke implementation

        public Control SynchronizeObject()
        {
            return null;
        }

        public void StopListenEvents(Guid segmentGuid)
        {
        }

        private void OnMouseEnter(object sender, EventArgs e)
        {
            _showPercents = false;
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
            _showPercents = true;
        }

        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            // These calls forward to the tool strip that hosts the item, and they throw when the
            // item has not been placed on one.
            if (Owner == null)
            {
                throw new ArgumentNullException();
            }
            return Owner.BeginInvoke(method, args);
        }

        public object EndInvoke(IAsyncResult result)
        {
            if (Owner == null)
            {
                throw new ArgumentNullException();
            }
            return Owner.EndInvoke(result);
        }

        public object Invoke(Delegate method, object[] args)
        {
            if (Owner == null)
            {
                throw new ArgumentNullException();
            }
            return Owner.Invoke(method, args);
        }

        public bool InvokeRequired
        {
            get
            {
                // An item with no owner reports that no marshaling is needed, so callers run their
                // work inline.
                if (Owner != null)
                {
                    return Owner.InvokeRequired;
                }
                return false;
            }
        }

        #endregion

        public void RegisterInHWEventManager(IBaseHWEventManager hWEventManager)
        {
            if (hWEventManager == null)
                throw new ArgumentNullException(Properties.Resources.StatusPanel_RegisterEventsException);

            _hwEventManager = hWEventManager;

            // After this subscription, each batch the manager raises lands in the queue.
            // Registering twice would queue every event twice.
            hWEventManager.GotEvent += NewEventsAsync;
        }
    }
}
