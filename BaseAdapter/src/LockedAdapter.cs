/*
 * Serializes calls to one wrapped IAdapter through a per-instance lock and turns communication
 * faults into events tagged with one segment Guid. Most device operations follow the same sequence
 * inside the lock: set needToConnect, forward the call, and then let Finally decide whether to
 * announce a recovery. A CommunicationObjectFaultedException is swallowed, recorded in connected
 * and reported as an ASU event. In those guarded methods other exceptions are swallowed too,
 * except in Open and for BaseAdapterException in OpenWithAddress, and a default such as false,
 * null, -1 or an empty string is returned. The next guarded call that returns normally makes
 * Finally raise one ASUReconnect event and clear the recorded fault.
 */
using System.ServiceModel;
using System;
using System.Collections.Generic;
using BaseAdapter.Exceptions;
using Core;
using Core.Events;

namespace BaseAdapter
{
    /// <summary>
    /// Обертка для исключения одновременного
    /// обращения к АПИ адаптера
    /// из нескольких потоков.
    /// </summary>
    public class LockedAdapter : IAdapter
    {
        /// <summary>
        /// Per-instance monitor, so only calls made through this wrapper exclude each other; two
        /// wrappers around the same IAdapter would each have their own lock. It also guards
        /// needToConnect and connected, which are read and written only inside lock blocks.
        /// </summary>
        private readonly object lck = new object();

        /// <summary>
        /// Target of every IAdapter member. Most members reach it under lck, but Dispose and the
        /// delegate and subscription members call it directly without the lock.
        /// </summary>
        private readonly IAdapter adapter;
        /// <summary>
        /// Receives the ASU and ASUReconnect events; each event carries segmentGuid and the local
        /// time taken from DateTime.Now when it is built.
        /// </summary>
        private readonly IBaseHWEventManager eventManager;
        private readonly Guid segmentGuid;
        /// <summary>
        /// Set to true at the start of each guarded call and reset to false by every catch block.
        /// After the try it is therefore still true only when the wrapped call returned normally,
        /// or in EnumDevice, which has no catch. Finally reads it to tell a successful call from a
        /// failed one.
        /// </summary>
        private bool needToConnect;
        /// <summary>
        /// True here means a communication fault has been reported and no successful guarded call
        /// has followed yet. Only the CommunicationObjectFaultedException handlers set it, and only
        /// Finally clears it, after raising the reconnect event. Ordinary exceptions leave it
        /// unchanged.
        /// </summary>
        private bool connected;

        /// <summary>
        /// Static counter shared by all instances. Create hands out its current value and then
        /// increments it, so the first wrapper gets 0, the second 1, and so on.
        /// </summary>
        static int errSecCounter = 0;
        /// <summary>
        /// Sequence number assigned by Create; ToString is its only reader.
        /// </summary>
        int instanceError;

        /// <summary>
        /// Идентификатор сегмента
        /// </summary>
        public Guid SegmentGuid => segmentGuid;


        /// <summary>
        /// Private, so instances are built only through Create. The arguments are stored as given;
        /// none of them is validated here.
        /// </summary>
        private LockedAdapter(IAdapter _a, IBaseHWEventManager _b, Guid guid, int _erSec)
        {
            eventManager = _b;
            adapter = _a;
            segmentGuid = guid;
            instanceError = _erSec;
        }

        /// <summary>
        /// Фабрика для создания оберток
        /// с порядковым номером экземпляра
        /// </summary>
        public static LockedAdapter Create(IAdapter value, IBaseHWEventManager manager, Guid segmentGuid)
        {
            // Post-increment, so the new wrapper receives the counter value from before the bump.
            // Two wrappers created for the same segment Guid are still separate objects, each with
            // its own lock and its own fault flags.
            return new LockedAdapter(value, manager, segmentGuid, errSecCounter++);
        }

        #region DISPOSE

        /// <summary>
        /// Освобождает обернутый адаптер
        /// </summary>
        public void Dispose()
        {
            // Forwarded without taking lck, so it does not wait for a guarded call that is still
            // running on another thread.
            adapter.Dispose();
        }

        /// <summary>
        /// Вызывается в блоке finally после каждого обращения к адаптеру
        /// и сообщает о смене состояния связи.
        /// </summary>
        void Finally()
        {
            // Both flags are true only when the call just made returned normally while an earlier
            // fault was still recorded. Example: QueryStatus faults (connected=true,
            // needToConnect=false, so no reconnect here); a later GetVersion returns normally
            // (needToConnect stays true); this branch then raises ASUReconnect once. A faulting
            // call clears needToConnect in its catch, so one call never raises both the ASU event
            // and the reconnect event.
            if (needToConnect && connected)
            {
                // Finally is always entered with lck held by the calling method, so the event is
                // submitted before another thread can start a guarded call on this wrapper.
                eventManager.NewEvent(new List<CustomEventDescriptor>
                {
                    new InternalEvent(segmentGuid, InternalEventType.ASUReconnect, DateTime.Now, "Не удалось переподключиться к Протон SHK")
                });

                // Clearing the flag limits the reconnect event to once per recorded fault. Later
                // successful calls find connected false and skip the branch until a new fault sets
                // it again.
                connected = false;
            }
        }
        #endregion

        #region Важное

        /// <summary>
        /// Метод по перечислению устройств
        /// </summary>
        /// <returns></returns>
        public List<string> EnumDevice()
        {
            List<string> rezult;

            lock (lck)
            {
                // Unlike most guarded methods, this one has no catch clause, so any exception from
                // the adapter reaches the caller. Because needToConnect is still true when Finally
                // runs, a recorded fault is reported as a reconnect even when this call throws.
                try
                {
                    needToConnect = true;
                    // rezult is assigned only if the call returns. When the call throws, the
                    // return below is never reached, so the variable needs no default value.
                    rezult = adapter.EnumDevice();
                }
                finally
                {
                    Finally();
                }
            }

            return rezult;
        }
        /// <summary>
        /// Возвращает дескриптор порта
        /// </summary>
        /// <returns></returns>
        public IntPtr GetHPort()
        {
            IntPtr rezult;

            // Only the lock is applied here. There is no try/finally, so an exception reaches the
            // caller, and neither flag nor any event is touched.
            lock (lck)
            {
                rezult = adapter.GetHPort();
            }

            // The handle is read under the lock but returned after the lock is released, so the
            // lock does not cover the caller's later use of the handle.
            return rezult;
        }
        /// <summary>
        /// Проверяет, открыт ли интерфейс связи
        /// </summary>
        /// <returns></returns>
        public bool IsOpen()
        {
            lock (lck)
            {
                try
                {
                    // Setting the flag before forwarding lets Finally treat a normal return as
                    // proof that the link answers again.
                    needToConnect = true;
                    // The returned value passes through finally first: Finally runs and may raise
                    // ASUReconnect before the lock is released and the bool reaches the caller. An
                    // IsOpen that returns false without throwing still counts as a success for
                    // reconnect purposes.
                    return adapter.IsOpen();
                }
                catch (CommunicationObjectFaultedException)
                {
                    // needToConnect is cleared first so that Finally does not announce a reconnect
                    // in the same call that detected the fault.
                    needToConnect = false;
                    connected = true;
                    // Raised on every faulting call, not only the first. Two faulted calls in a
                    // row produce two ASU events, but a later success produces only one
                    // ASUReconnect.
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    // Any other exception is swallowed. connected keeps its previous value, so a
                    // fault recorded earlier stays recorded.
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // Reached only after a caught exception. A caller therefore cannot tell a closed
            // interface from a failed query by the result alone.
            return false;
        }
        /// <summary>
        /// Открывает интерфейс связи.
        /// </summary>
        /// <param name="name">Имя "COM1", "http://203.0.113.2/ServiceModelSamples/service"</param>
        public void Open(string name)
        {
            lock (lck)
            {
                try
                {
                    // The guarded pattern also applies to opening, so a successful Open while a
                    // fault is recorded raises ASUReconnect.
                    needToConnect = true;
                    adapter.Open(name);
                }
                catch (CommunicationObjectFaultedException)
                {
                    // A faulted channel during opening is reported as an ASU event and swallowed,
                    // so Open returns normally to its caller.
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    // Clearing the flag before rethrowing keeps Finally from reporting a reconnect
                    // for this failed attempt.
                    needToConnect = false;
                    // Unlike most guarded methods, Open passes every other exception on. throw;
                    // keeps the original stack trace, and the finally block still runs on the way
                    // out.
                    throw;
                }
                finally
                {
                    Finally();
                }
            }
        }
        /// <summary>
        /// Открывает интерфейс связи с указанным адресом и ключом.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="addres"></param>
        /// <param name="key"></param>
        public void OpenWithAddress(string name, IAddres addres, byte[] key)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // Name, address and key are forwarded unchanged. Because the call runs under
                    // lck, no other guarded call on this wrapper can interleave with the open.
                    adapter.OpenWithAddress(name, addres, key);
                }
                catch (CommunicationObjectFaultedException)
                {
                    // A faulted channel is swallowed here as in Open, so the caller sees a normal
                    // return while an ASU event is raised.
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (BaseAdapterException)
                {
                    // Clearing the flag before the rethrow keeps Finally from raising a reconnect
                    // event for a failed open.
                    needToConnect = false;

                    // ошибки адаптера пробрасываются вызывающему коду
                    throw;
                }
                catch (Exception ex)
                {
                    // Every other exception is swallowed and the method returns normally. This
                    // clause must follow the BaseAdapterException one: C# uses the first matching
                    // catch and rejects a general catch placed ahead of a more specific one.
                    needToConnect = false;

                }
                finally
                {
                    Finally();
                }
            }

        }
        /// <summary>
        /// Закрывает интерфейс связи.
        /// </summary>
        public void Close()
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // Close runs through the same fault bookkeeping as the other guarded calls, so
                    // a Close that returns normally while a fault is recorded still raises
                    // ASUReconnect.
                    adapter.Close();
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    // Errors while closing are swallowed, so the caller cannot see from this
                    // method whether the interface was actually closed.
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }
        }
        /// <summary>
        /// Метод по получению ревизии
        /// </summary>
        /// <param name="revision"></param>
        /// <returns></returns>
        public int GetRevision(int revision)
        {
            int rezult;

            lock (lck)
            {
                // Same shape as GetHPort: locked but not guarded, so exceptions propagate and the
                // fault flags keep their values.
                rezult = adapter.GetRevision(revision);
            }

            return rezult;
        }
        /// <summary>
        /// Метод по установке делегата поиска устройств
        /// </summary>
        /// <param name="findDelegate"></param>
        public void SetDelegate(FindDeviceDelegate findDelegate)
        {
            // Not locked. Registering a delegate may run at the same time as a guarded call on
            // another thread, and any exception from the adapter reaches the caller unchanged.
            adapter.SetDelegate(findDelegate);
        }
        /// <summary>
        /// Метод по подписке
        /// </summary>
        /// <returns></returns>
        public bool Subscribe()
        {
            // Also unlocked and unguarded. The result and any exception come straight from the
            // wrapped adapter, and no event is raised here.
            return adapter.Subscribe();
        }
        /// <summary>
        /// Метод по удалению делегата поиска устройств
        /// </summary>
        /// <param name="findDelegate"></param>
        public void DeleteDelegate(FindDeviceDelegate findDelegate)
        {
            // Forwarded unlocked, like SetDelegate, with no fault tracking.
            adapter.DeleteDelegate(findDelegate);
        }
        /// <summary>
        /// Метод по отписке
        /// </summary>
        /// <returns></returns>
        public bool Unsubscribe()
        {
            // Forwarded unlocked, like Subscribe; a failure here is never reported as an ASU
            // event.
            return adapter.Unsubscribe();
        }
        /// <summary>
        /// Переводит сессию в режим шифрования
        /// </summary>
        /// <param name="addres"></param>
        /// <param name="key"></param>
        /// <param name="setAutMode"></param>
        /// <param name="reset"></param>
        /// <returns></returns>
        public bool SwitchEncript(IAddres addres, byte[] key, bool setAutMode, bool reset)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // A false returned by the adapter and the false produced after a swallowed
                    // exception look the same to the caller.
                    return adapter.SwitchEncript(addres, key, setAutMode, reset);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    // Swallowed, so a failed switch to encryption is reported only as false, with
                    // no event.
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }

                // This return sits inside the lock block, unlike in the sibling methods. It is
                // still reached only after a caught exception, so the effect is the same: false,
                // returned once Finally has run.
                return false;
            }

        }
        /// <summary>
        /// Метод по опросу домена
        /// </summary>
        /// <param name="addres"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public IAddres QueryDomain(IAddres addres, int index)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // index is passed through as given; this wrapper does no range check.
                    return adapter.QueryDomain(addres, index);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // null means the query ended in an exception, either a fault (reported as an ASU
            // event) or any other error (not reported). Callers must test for null before using
            // the address.
            return null;
        }
        /// <summary>
        /// Метод по апдейту доменов
        /// </summary>
        /// <param name="destinationAddres"></param>
        /// <param name="newAddres"></param>
        /// <returns></returns>
        public bool UpdateDomain(IAddres destinationAddres, IAddres newAddres)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // Both addresses go to the adapter in the same order. Only this single call is
                    // serialized; a read-modify-update sequence built from separate calls can
                    // still interleave with another thread.
                    return adapter.UpdateDomain(destinationAddres, newAddres);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // false covers both a swallowed exception and a false answer from the adapter, and the
            // two cannot be told apart from the result.
            return false;
        }
        /// <summary>
        /// Метод по апдейту адреса
        /// </summary>
        /// <param name="destinationAddres"></param>
        /// <param name="isKsg"></param>
        /// <returns></returns>
        public bool UpdateAddress(IAddres destinationAddres, bool isKsg)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // isKsg is forwarded unchanged; this wrapper gives it no meaning of its own.
                    return adapter.UpdateAddress(destinationAddres, isKsg);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    // A non-fault error leaves any recorded fault in place, so the next successful
                    // call may still raise ASUReconnect.
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // Same default as the other bool operations: false after any caught exception.
            return false;
        }
        /// <summary>
        /// Метод по апдейту одного из адресов по индексу
        /// </summary>
        /// <param name="destinationAddres"></param>
        /// <param name="index"></param>
        /// <param name="addres"></param>
        /// <returns></returns>
        public bool UpdateAddressByIndex(IAddres destinationAddres, int index, int addres)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // index and addres are plain ints passed through without validation.
                    return adapter.UpdateAddressByIndex(destinationAddres, index, addres);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // false here can stem from an ASU-reported fault or from a silent error; only the
            // event stream shows which.
            return false;
        }
        /// <summary>
        /// метод по выходу из домена
        /// </summary>
        /// <param name="destinationAddres"></param>
        /// <returns></returns>
        public bool LeaveDomain(IAddres destinationAddres)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // Runs under lck, so leaving the domain cannot interleave with another domain
                    // call made through this wrapper.
                    return adapter.LeaveDomain(destinationAddres);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // Reached only after a caught exception; a normal return from the adapter leaves the
            // method through the return inside the try.
            return false;
        }
        /// <summary>
        /// метод по поиску устройства
        /// </summary>
        /// <param name="addres"></param>
        /// <returns></returns>
        public IAddres FindDevice(IAddres addres)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // The lock is held for the whole device call, so a slow search blocks every
                    // other guarded call on this wrapper until it returns.
                    return adapter.FindDevice(addres);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // null means the search threw. A search that completes but finds nothing is reported
            // in whatever form the adapter itself uses.
            return null;
        }
        /// <summary>
        /// метод по установке режима узла
        /// </summary>
        /// <param name="addres"></param>
        /// <returns></returns>
        public bool SetNodeMode(IAddres addres, byte mode, byte state)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // mode and state are single bytes forwarded without any check.
                    return adapter.SetNodeMode(addres, mode, state);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    // Other errors are swallowed, so an invalid mode or state shows up only as a
                    // false result.
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // Reached only through a catch block, after Finally has run.
            return false;
        }
        /// <summary>
        /// метод по опросу статуса
        /// </summary>
        /// <param name="addres"></param>
        /// <returns></returns>
        public BaseMessage QueryStatus(IAddres addres)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // The message object comes from the wrapped adapter and is returned as is. A
                    // normal return while a fault is recorded triggers the reconnect event first.
                    return adapter.QueryStatus(addres);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // null after any caught exception. Callers that read status must check for null before
            // inspecting the message.
            return null;
        }
        /// <summary>
        /// метод по очистке статуса
        /// </summary>
        /// <param name="addres"></param>
        /// <returns></returns>
        public bool ClearStatus(IAddres addres)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // Status reads and clears are separate calls, each locked on its own, so
                    // another thread can act between a QueryStatus and the ClearStatus that
                    // follows it.
                    return adapter.ClearStatus(addres);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // false after any caught exception, the same as when the adapter itself reports
            // failure.
            return false;
        }
        /// <summary>
        /// метод по получению NID адаптера
        /// </summary>
        /// <returns></returns>
        public IAddres GetAdapterNid()
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // Takes no address; the call concerns the adapter itself, but it is serialized
                    // and fault-tracked like the device operations.
                    return adapter.GetAdapterNid();
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // null means the identifier could not be read because an exception was caught.
            return null;
        }
        /// <summary>
        /// метод по определению адреса устройства
        /// </summary>
        /// <returns></returns>
        public IAddres GetAddress()
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // Guarded like the other queries, so a normal return can also serve as the
                    // reconnect signal.
                    return adapter.GetAddress();
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    // Swallowed without an event unless the exception was a communication fault,
                    // which the catch above handles.
                    needToConnect = false;
                    
                }
                finally
                {
                    Finally();
                }
            }

            // null after any caught exception.
            return null;
        }
        /// <summary>
        /// Метод по перезаписи адреса в подключенном устройстве
        /// </summary>
        /// <param name="address"></param>
        public void SetAddress(IAddres address)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // void, so the caller receives no success indication from this wrapper; only
                    // the ASU event reveals a faulted channel.
                    adapter.SetAddress(address);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    // Any non-fault error disappears here: the method returns normally and no
                    // event is raised.
                    needToConnect = false;   
                }
                finally
                {
                    Finally();
                }
            }
        }
        /// <summary>
        /// метод по опросу NID
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public IAddres GetNid(IAddres address)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // Guarded device query; the result is passed back untouched.
                    return adapter.GetNid(address);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // null after any caught exception, the same convention as the other address queries.
            return null;
        }
        /// <summary>
        /// метод по имени интерфейса
        /// </summary>
        /// <returns></returns>
        public string GetInterfaceName()
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // Guarded like the device calls, so reading the interface name can also act as
                    // the call that raises ASUReconnect.
                    return adapter.GetInterfaceName();
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // String.Empty rather than null is the failure value here, so a null check will not
            // detect a failure.
            return String.Empty;
        }
        /// <summary>
        /// метод по версии
        /// </summary>
        /// <returns></returns>
        public int GetVersion()
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // The version number from the adapter is returned unchanged when the call
                    // succeeds.
                    return adapter.GetVersion();
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // -1 is the failure value for this int query; it is reached only after a caught
            // exception.
            return -1;
        }
        /// <summary>
        /// метод по получению статистики
        /// </summary>
        /// <returns></returns>
        public IRetrieveStatus GetStatistics()
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // The statistics object is returned as produced by the adapter.
                    return adapter.GetStatistics();
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // null after any caught exception.
            return null;
        }
        /// <summary>
        /// метод по визуальному обозначению
        /// </summary>
        /// <param name="addres"></param>
        public void Wink(IAddres addres)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // void, like SetAddress: success and a swallowed error look the same to the
                    // caller.
                    adapter.Wink(addres);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    // A failed wink is silent unless it was a channel fault.
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }
        }
        /// <summary>
        /// метод по ресету модуля
        /// </summary>
        /// <param name="addres"></param>
        /// <returns></returns>
        public bool Reset(IAddres addres)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // A reset issued through this wrapper cannot overlap with another guarded
                    // call, because the lock is held until the adapter returns.
                    return adapter.Reset(addres);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // false after any caught exception, and also when the adapter itself returns false.
            return false;
        }
        /// <summary>
        /// метод по записи в память модуля
        /// </summary>
        /// <param name="addres"></param>
        /// <param name="mode"></param>
        /// <param name="offset"></param>
        /// <param name="form"></param>
        /// <param name="data"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public bool WriteMemory(IAddres addres, byte mode, int offset, byte form, byte[] data, int size)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // mode, offset, form, data and size go to the adapter unchanged. This wrapper
                    // does not check size against data.Length; for example, a 16-byte array with
                    // size 8 is forwarded as is.
                    return adapter.WriteMemory(addres, mode, offset, form, data, size);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // false after any caught exception. A write followed by ChecksumRecalculate is two
            // separate locked calls, so the pair is not atomic with respect to other threads.
            return false;
        }
        /// <summary>
        /// метод по записи в постоянную память
        /// </summary>
        /// <param name="addres"></param>
        /// <param name="data"></param>
        /// <param name="size"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public bool WriteROM(IAddres addres, byte[] data, int size, int offset)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // The argument order differs from WriteMemory (size before offset), and it is
                    // forwarded exactly as received.
                    return adapter.WriteROM(addres, data, size, offset);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // false after any caught exception.
            return false;
        }
        /// <summary>
        /// метод по записи данных в память
        /// </summary>
        /// <param name="addres"></param>
        /// <param name="data"></param>
        /// <param name="size"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public bool WriteRAM(IAddres addres, byte[] data, int size, int offset)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // Same argument order as WriteROM; nothing is checked or rearranged here.
                    return adapter.WriteRAM(addres, data, size, offset);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // false after any caught exception.
            return false;
        }
        /// <summary>
        /// метод по записи данных в расширенную постоянную память
        /// </summary>
        /// <param name="addres"></param>
        /// <param name="data"></param>
        /// <param name="size"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public bool WriteExtROM(IAddres addres, byte[] data, int size, int offset)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // Guarded like the other writes, so a successful write can raise the pending
                    // reconnect event before returning.
                    return adapter.WriteExtROM(addres, data, size, offset);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // false after any caught exception.
            return false;
        }
        /// <summary>
        /// метод по записи данных в расширенную оперативную память
        /// </summary>
        /// <param name="addres"></param>
        /// <param name="data"></param>
        /// <param name="size"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public bool WriteExtRAM(IAddres addres, byte[] data, int size, int offset)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // Passed through unchanged, with the lock held for the duration of the device
                    // write.
                    return adapter.WriteExtRAM(addres, data, size, offset);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // false after any caught exception.
            return false;
        }
        /// <summary>
        /// метод по чтению данных
        /// </summary>
        /// <param name="addres"></param>
        /// <param name="size"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public BaseMessage ReadRAM(IAddres addres, int size, int offset)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // Reads use size-then-offset order, matching WriteRAM, and the result message
                    // comes straight from the adapter.
                    return adapter.ReadRAM(addres, size, offset);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // null means the read failed with an exception. An empty read is whatever the adapter
            // itself returns.
            return null;
        }
        /// <summary>
        /// метод по чтению постоянной памяти
        /// </summary>
        /// <param name="addres"></param>
        /// <param name="size"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public BaseMessage ReadROM(IAddres addres, int size, int offset)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // Each read is locked on its own; reading a large region in several calls does
                    // not keep other threads out between chunks.
                    return adapter.ReadROM(addres, size, offset);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // null after any caught exception.
            return null;
        }
        /// <summary>
        /// метод по чтению расширенной оперативной памяти
        /// </summary>
        /// <param name="addres"></param>
        /// <param name="size"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public BaseMessage ReadExtRAM(IAddres addres, int size, int offset)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // Forwarded unchanged under the lock.
                    return adapter.ReadExtRAM(addres, size, offset);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // null after any caught exception.
            return null;
        }
        /// <summary>
        /// метод по чтению расширенной постоянной памяти
        /// </summary>
        /// <param name="addres"></param>
        /// <param name="size"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public BaseMessage ReadExtROM(IAddres addres, int size, int offset)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // Forwarded unchanged under the lock.
                    return adapter.ReadExtROM(addres, size, offset);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // null after any caught exception.
            return null;
        }
        /// <summary>
        /// метод по чтению флеш памяти
        /// </summary>
        /// <param name="addres"></param>
        /// <param name="size"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public BaseMessage ReadFfROM(IAddres addres, int size, int offset)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // ReadFfROM is forwarded by its name exactly; the wrapper adds only locking
                    // and fault tracking.
                    return adapter.ReadFfROM(addres, size, offset);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // null after any caught exception.
            return null;
        }
        /// <summary>
        /// Метод по выдаче команды в девайс
        /// </summary>
        /// <param name="addres"></param>
        /// <param name="command"></param>
        /// <param name="data"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public BaseMessage SetCommand(IAddres addres, int command, byte[] data, int size)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // command, data and size are forwarded without interpretation. As with the
                    // writes, size is not compared with data.Length here.
                    return adapter.SetCommand(addres, command, data, size);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // null after any caught exception, so a command that produced no reply and a failed
            // call are told apart only if the adapter itself never returns null.
            return null;
        }
        /// <summary>
        /// Метод по заливке в память с маской
        /// </summary>
        /// <param name="addres"></param>
        /// <param name="offset"></param>
        /// <param name="size"></param>
        /// <param name="mask"></param>
        /// <returns></returns>
        public bool MemSet(IAddres addres, int offset, short size, byte mask)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // size is a short here, unlike the int sizes of the read and write methods. It
                    // is forwarded without widening or range checks.
                    return adapter.MemSet(addres, offset, size, mask);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // false after any caught exception.
            return false;
        }
        /// <summary>
        /// метод по опросу конфигурационных данных
        /// </summary>
        /// <param name="addres"></param>
        /// <returns></returns>
        public BaseMessage QueryConfigData(IAddres addres)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // Guarded query; the configuration message is returned as produced by the
                    // adapter.
                    return adapter.QueryConfigData(addres);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // null after any caught exception.
            return null;
        }
        /// <summary>
        /// метод по перерасчету контрольной суммы
        /// </summary>
        /// <param name="addres"></param>
        /// <returns></returns>
        public bool ChecksumRecalculate(IAddres addres)
        {
            lock (lck)
            {
                try
                {
                    needToConnect = true;
                    // Last of the guarded calls; it follows the same sequence, with Finally
                    // running before the lock is released.
                    return adapter.ChecksumRecalculate(addres);
                }
                catch (CommunicationObjectFaultedException)
                {
                    needToConnect = false;
                    connected = true;
                    eventManager.NewEvent(new List<CustomEventDescriptor>
                    {
                        new InternalEvent(segmentGuid, InternalEventType.ASU, DateTime.Now, "Отключение интерфейса связи Протон SHK")
                    });
                }
                catch (Exception ex)
                {
                    needToConnect = false;
                }
                finally
                {
                    Finally();
                }
            }

            // false after any caught exception, matching the other bool operations.
            return false;
        }

        #endregion

        /// <summary>
        /// Строка с номером экземпляра
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // instanceError holds the sequence number from Create; for example, the third wrapper
            // created reports 2.
            return "LockedAdapter instance num: " + instanceError;
        }
    }
}
