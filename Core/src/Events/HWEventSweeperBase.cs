/*
 * Connects a subclass that handles hardware events to an event manager. RegisterInHWEventManager
 * subscribes three forwarding methods to the manager's event, initial-state and
 * initial-break-state notifications, and each one forwards to the matching abstract handler.
 * Subclasses supply the processing steps, the Windows Forms control used for synchronization and
 * the ISynchronizeInvoke members, so moving work to the UI thread is up to them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Core;
using System.Windows.Forms;
namespace Core.Events
{
    public abstract partial class HWEventSweeperBase : ISynchronizeInvoke, IDisposable, IHWEventSweeperInterface
    {
        private IBaseHWEventManager _hWEventManager;
        private bool _disposed;

        /// <summary>
        /// This method and the two below call the handler directly, on the thread that raises the
        /// manager's event.
        /// </summary>
        public void NewEventsAsync( IEnumerable<CustomEventDescriptor> events )
        {
            this.NewEvents(events);
        }

        public void InitialStateAsync( Guid segmentGuid, byte[][] states, InitialStateEventType type )
        {
            this.InitialState(segmentGuid, states, type);
        }

        public void InitialBreakStateAsync( Guid segmentGuid, byte[][] states, InitialStateEventType type )
        {
            this.InitialBreakState(segmentGuid, states, type);
        }

        public void RegisterInHWEventManager( IBaseHWEventManager hWEventManager )
        {
            // Null is rejected before any state changes; calling this twice subscribes the
            // handlers twice, so each notification is then handled twice.
            if (hWEventManager == null)
            {
                throw new ArgumentNullException("hWEventManager"); 
            }
            this._hWEventManager = hWEventManager;
            hWEventManager.GotEvent += new Action<IEnumerable<CustomEventDescriptor>>( this.NewEventsAsync );
            hWEventManager.AcceptInitialBreakState += new Action<Guid, byte[][], InitialStateEventType>( this.InitialBreakStateAsync );
            hWEventManager.AcceptInitialState += new Action<Guid, byte[][], InitialStateEventType>( this.InitialStateAsync );
        }

        public abstract void BeforeProcess();
        public abstract void AfterProcess();
        public abstract void ObsoleteEvents( IEnumerable<CustomEventDescriptor> hwEvents );
        public abstract void NewEvent( CustomEventDescriptor @event );
        public abstract void NewEvents( IEnumerable<CustomEventDescriptor> events );
        public abstract void InitialState( Guid segmentGuid, byte[][] states, InitialStateEventType type );
        public abstract void InitialBreakState( Guid segmentGuid, byte[][] states, InitialStateEventType type );
        public abstract void BeforeInitStateEvent();
        public abstract void AfterInitStateEvent();
        public abstract void ClearEvents();
        public abstract System.Windows.Forms.Control SynchronizeObject();

        public void Dispose()
        {
            this.Dispose( true );
            // Suppressing finalization afterwards keeps the finalizer from running for an object
            // that is already disposed.
            GC.SuppressFinalize( this );
        }

        public abstract void StopListenEvents(Guid segmentGuid);

        #region ISynchronizeInvoke Members

        public abstract IAsyncResult BeginInvoke( Delegate method, object[] args );

        public abstract object EndInvoke( IAsyncResult result );

        public abstract object Invoke( Delegate method, object[] args );

        public abstract bool InvokeRequired { get; }

        #endregion
    }
}
