/*
 * Status-strip label showing the text of programmer messages received from a hardware event
 * manager. After RegisterInHWEventManager hooks NewEventsAsync to the manager's GotEvent, incoming
 * batches are filtered and queued under a lock on the queue, from whatever thread raises them. A
 * one-second Windows Forms timer drains that queue on the UI thread and writes each message into
 * the label. The remaining IHWEventSweeperInterface members do nothing. The ISynchronizeInvoke
 * members forward to the ToolStrip that owns the label.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Engine;
using Core.Events;
using Localization;
using Core;

namespace Telvanor.GUI.Common.Controls.StatusPanel
{
    public partial class ToolStripEventsStatus : ToolStripStatusLabel, IHWEventSweeperInterface, ISynchronizeInvoke
    {
        /// <summary>
        /// Hand-off between the event thread and the UI timer; every access locks on the queue
        /// object itself.
        /// </summary>
        private readonly Queue<InternalEvent> e_Queue = new Queue<InternalEvent>();

        /// <summary>
        /// A Windows Forms timer, so its Tick runs on the UI thread and can set Text directly.
        /// </summary>
        private readonly System.Windows.Forms.Timer _timerReDraw = new System.Windows.Forms.Timer();

        public ToolStripEventsStatus()
        {
            InitializeComponent();

            _timerReDraw.Tick += TimerReDrawTick;
            _timerReDraw.Interval = 1000;
            // Polling starts at once, before the label has an owner or a registered manager; an
            // empty queue just returns on each tick.
            _timerReDraw.Start();
        }

        public ToolStripEventsStatus(IContainer container)
        {
            container.Add(this);
            
            InitializeComponent();

            _timerReDraw.Tick += TimerReDrawTick;
            _timerReDraw.Interval = 1000;
            _timerReDraw.Start();
        }


        private delegate void SetLabel(string textForLabel);

        private void TimerReDrawTick(object sender, EventArgs e)
        {
            lock (e_Queue)
            {
                if (e_Queue.Count == 0) return;
                // Every queued message is written in turn within one tick, so only the last stays
                // visible: three messages arriving between ticks leave the third one's Value on
                // the label.
                while (e_Queue.Count > 0)
                {
                    InternalEvent intEvent = e_Queue.Dequeue();
                    try
                    {
                        SetLabelText(string.Format(LocString.KeyToString("Conditions.Messages.Arrived"), intEvent.Value));
                    }
                    catch (Exception ex)
                    {
                        // A failure on one message is logged, and the loop goes on with the rest
                        // of the queue.
                        ApplicationManager.Instance.GetLogger().Error(string.Format("Exception in {0}.", GetType().Name), ex);                       
                    }
                }
            }
        }


        public void NewEventsAsync(IEnumerable<CustomEventDescriptor> events)
        {
            lock (e_Queue)
            {
                foreach (var ev in events)
                {
                    // Only InternalEvent items whose type is ProgrammerMessage are kept; all
                    // others, and batches with none of them, add nothing.
                    if (!(ev is InternalEvent)) continue;
                    if (((InternalEvent)(ev)).EventType == InternalEventType.ProgrammerMessage)
                        e_Queue.Enqueue(ev as InternalEvent);
                }
            }
        }

        public void NewEvent(CustomEventDescriptor @event)
        {
            // Wraps the single event in an array so it takes the same filtering and locking path.
            NewEventsAsync(new[] { @event });
        }

        public void NewEvents(IEnumerable<CustomEventDescriptor> events)
        {
            NewEventsAsync(events);
        }

        // начальные состояния устройств не несут сообщений программатора: метке показывать нечего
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

        public void BeforeProcess()
        {
        }

        public void AfterProcess()
        {
        }

        public void ObsoleteEvents(IEnumerable<CustomEventDescriptor> hwEvents)
        {
            return;
        }


        private IBaseHWEventManager HWEventManager;

        public void BeforeInitStateEvent()
        {
        }

        public void AfterInitStateEvent()
        {
        }

        public void ClearEvents()
        {
            return;
        }

        public Control SynchronizeObject()
        {
            return null;
        }

        public void StopListenEvents(Guid segmentGuid)
        {
            return;
        }
        
        private void SetLabelText(string textForLabel) 
        {
            this.Text = textForLabel;
        }

        #region ISynchronizeInvoke


        #region BeginInvoke
        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            // ToolStripItem.Owner is null until the label is placed on a strip, so marshalled
            // calls fail with ArgumentNullException before then.
            if (Owner == null) throw new ArgumentNullException();
            return Owner.BeginInvoke(method, args);
        }
        #endregion

        #region EndInvoke

        public object EndInvoke(IAsyncResult result)
        {
           if (Owner == null) throw new ArgumentNullException();
           return Owner.EndInvoke(result);
        }
        #endregion

        #region Invoke

        public object Invoke(Delegate method, object[] args)
        {          
            if (Owner == null) throw new ArgumentNullException();
            return Owner.Invoke(method, args);
        }

        #endregion


        public bool InvokeRequired
        {
            get
            {
                // Without an owner this reports that no marshalling is needed, unlike the invoke
                // methods, which throw in that state.
                if (Owner == null) return false;
                return Owner.InvokeRequired;
            }
        }
        #endregion
        
        public void RegisterInHWEventManager(IBaseHWEventManager manager)
        {
            // The name passed to the exception is the field's name, not the parameter's.
            if (manager == null) throw new ArgumentNullException("HWEventManager");
            HWEventManager = manager;
            // Each call adds another handler, so registering with the same manager twice enqueues
            // every message twice.
            HWEventManager.GotEvent += NewEventsAsync;
        }
    }
}
