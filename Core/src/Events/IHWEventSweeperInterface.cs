using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Core.tree;

namespace Core.Events
{
    /// <summary>
    /// ISynchronizeInvoke lets callers marshal work onto the implementer's thread; Obsolete members
    /// produce compiler warnings when they are called.
    /// </summary>
    public interface IHWEventSweeperInterface : ISynchronizeInvoke, IDisposable
    {
        /// <summary>
        /// Прежде чем начать посылку новых пакетов за круг на сервере - НЕОБХОДИМО очистить буфер переданных ИПС событий!
        /// </summary>

        [Obsolete]
        void BeforeProcess();

        /// <summary>
        /// После посылки за круг - производится пересоздание всего дерева Пользователей
        /// </summary>

        [Obsolete]
        void AfterProcess();

        /// <summary>
        /// Takes a batch of descriptors rather than a single one.
        /// </summary>
        void ObsoleteEvents(IEnumerable<CustomEventDescriptor> hwEvents);

        /// <summary>
        /// Метод для обработки команд приходящих с СП за круг, этот метод добавляет все переданные события в список описаний, что бы в дальнейшем их вывести на монитор.
        /// </summary>
        /// <param name="event">Аргументы события</param>

        [Obsolete]
        void NewEvent(CustomEventDescriptor @event);

        /// <summary>
        /// Batch replacement for the obsolete NewEvent.
        /// </summary>
        void NewEvents(IEnumerable<CustomEventDescriptor> events);

        /// <summary>
        /// Takes the same batch as NewEvents; only the name marks this variant as asynchronous.
        /// </summary>
        void NewEventsAsync(IEnumerable<CustomEventDescriptor> events);

        /// <summary>
        /// Метод посылающий изначальное состояние до начала мониторинга
        /// </summary>
        void InitialState(Guid segmentGuid, byte[][] states, InitialStateEventType type);

        /// <summary>
        /// Same parameters as InitialState, for the break state.
        /// </summary>
        void InitialBreakState(Guid segmentGuid, byte[][] states, InitialStateEventType type);

        /// <summary>
        /// Has the same signature as InitialState.
        /// </summary>
        void InitialStateAsync(Guid segmentGuid, byte[][] states, InitialStateEventType type);

        /// <summary>
        /// Has the same signature as InitialBreakState.
        /// </summary>
        void InitialBreakStateAsync(Guid segmentGuid, byte[][] states, InitialStateEventType type);
        
        [Obsolete]
        void BeforeInitStateEvent();

        [Obsolete]
        void AfterInitStateEvent();

        /// <summary>
        /// Removes the events held by the sweeper.
        /// </summary>
        void ClearEvents();

        [Obsolete]
        Control SynchronizeObject();

        [Obsolete]
        void StopListenEvents(Guid segmentGuid);

        /// <summary>
        /// Links the sweeper to a manager that raises GotEvent and the initial-state events.
        /// </summary>
        void RegisterInHWEventManager(IBaseHWEventManager hWEventManager);
    }
}
