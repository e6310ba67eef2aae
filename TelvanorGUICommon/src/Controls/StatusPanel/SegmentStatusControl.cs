using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core;
using Core.Events;
using Engine;

namespace Telvanor.GUI.Common.Controls.StatusPanel
{
    /// <summary>
    /// Панель состояния сегмента: получает внутренние события менеджера аппаратных событий
    /// и передаёт их наследнику (ProcessEvent) в потоке интерфейса.
    /// </summary>
    public abstract class SegmentStatusControl : UserControl
    {
        /// <summary>Последнее полученное состояние (до событий - сегмент не запущен)</summary>
        protected InternalEventType currentStatus = InternalEventType.Stoped;

        private IBaseHWEventManager _hwEventManager;

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Subscribes at most once per instance, even if OnCreateControl runs again.
            if (_hwEventManager != null)
                return;
            _hwEventManager = ApplicationManager.Instance.GetHardwareEventManager();
            if (_hwEventManager != null)
                _hwEventManager.GotEvent += OnGotEvent;
        }

        private void OnGotEvent(IEnumerable<CustomEventDescriptor> events)
        {
            // Events may arrive off the UI thread. Each one is queued separately with BeginInvoke,
            // which keeps their order. Descriptors that are not InternalEvent are ignored.
            foreach (var internalEvent in events.OfType<InternalEvent>())
            {
                if (IsDisposed)
                    return;
                if (InvokeRequired)
                    BeginInvoke(new Action<InternalEvent>(Dispatch), internalEvent);
                else
                    Dispatch(internalEvent);
            }
        }

        private void Dispatch(InternalEvent internalEvent)
        {
            // The status is updated before ProcessEvent, so the derived class already sees the new
            // value.
            currentStatus = internalEvent.EventType;
            ProcessEvent(internalEvent);
        }

        /// <summary>Обработка внутреннего события сегмента</summary>
        protected abstract void ProcessEvent(InternalEvent e);

        protected override void Dispose(bool disposing)
        {
            if (disposing && _hwEventManager != null)
            {
                // Unsubscribing stops the manager from calling into a disposed control.
                _hwEventManager.GotEvent -= OnGotEvent;
                _hwEventManager = null;
            }
            base.Dispose(disposing);
        }
    }
}
