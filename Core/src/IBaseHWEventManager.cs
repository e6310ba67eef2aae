using System;
using System.Collections.Generic;

using Core.Events;
using Core.tree;

namespace Core
{
    /// <summary>
    /// Disposable, so whoever creates the manager must dispose it.
    /// </summary>
    public interface IBaseHWEventManager : IDisposable
    {
        /// <summary>
        /// Добавление произошедшего события для его обработки
        /// </summary>
        /// <param name="eventMsgs"></param>
        void NewEvent (CustomEventDescriptor eventMsgs);

        /// <summary>
        /// Добавление массива произошедших событий для их обработки
        /// </summary>
        /// <param name="eventMsgs">Массив событий</param>
        void NewEvent(IEnumerable<CustomEventDescriptor> eventMsgs);

        /// <summary>
        /// Посылка изначального состояния (перед началом мониторинга)
        /// </summary>
        void InitialStateEvent(Guid segmentGuid, byte[][] stateVectors, InitialStateEventType type);
        /// <summary>
        /// Break-state counterpart of InitialStateEvent, with the same parameters.
        /// </summary>
        void InitialBreakStateEvent(Guid segmentGuid, byte[][] stateVectors, InitialStateEventType type);


        /// <summary>
        /// Подписка на событие срабатывания нового пакета из списка событий
        /// </summary>
        event Action<IEnumerable<CustomEventDescriptor>> GotEvent;

        /// <summary>
        /// Подписка на посылку начального состояния
        /// </summary>
        event Action<Guid, byte[][], InitialStateEventType> AcceptInitialState;
        /// <summary>
        /// Its argument types match InitialBreakStateEvent, so a change to one must be made to
        /// both.
        /// </summary>
        event Action<Guid, byte[][], InitialStateEventType> AcceptInitialBreakState;

        /// <summary>
        /// Запуск менеджера
        /// </summary>
        void Start();
    }
}
