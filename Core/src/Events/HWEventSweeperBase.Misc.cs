using System;
using System.Collections.Generic;

namespace Core.Events
{
    public abstract partial class HWEventSweeperBase
    {
        ~HWEventSweeperBase()
        {
            // Passes false, so the finalizer never unsubscribes from the manager. Only an explicit
            // Dispose detaches the handlers.
            this.Dispose( false );
        }

        /// <summary>
        /// Освобождение ресурсов: отписка от менеджера событий, в котором зарегистрирован обработчик
        /// </summary>
        /// <param name="disposing">true - вызов из Dispose(), false - из финализатора</param>
        protected virtual void Dispose( bool disposing )
        {
            // Repeated calls do nothing.
            if (this._disposed)
            {
                return;
            }

            if (disposing && this._hWEventManager != null)
            {
                // A new delegate for the same method and target removes the earlier subscription,
                // because delegates compare by target and method.
                this._hWEventManager.GotEvent -= new Action<IEnumerable<CustomEventDescriptor>>( this.NewEventsAsync );
                this._hWEventManager.AcceptInitialBreakState -= new Action<Guid, byte[][], InitialStateEventType>( this.InitialBreakStateAsync );
                this._hWEventManager.AcceptInitialState -= new Action<Guid, byte[][], InitialStateEventType>( this.InitialStateAsync );
                this._hWEventManager = null;
            }

            this._disposed = true;
        }
    }
}
