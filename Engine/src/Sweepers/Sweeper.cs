/*
 * Receives hardware events from the sweeper base and passes them to the subscribers held in the
 * Action properties, while also reacting to the state of the connection. NewEvents filters a batch
 * and hands each event to NewEvent. NewEvent flags segments for resynchronisation, handles
 * internal communication events, and routes correct non-journal segment events by their numeric
 * type. Connection failures end in StopListenEvents, which raises FinalizeStateEvent. The Invoke
 * members forward to the control given to SetOwnerControl, so that control must be set before
 * anything marshals calls through this object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Core.Events;
using Core.tree;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.DeviceTypes;
using Core.Logger;
using Localization;

namespace Engine.Sweepers
{
	public class Sweeper : HWEventSweeperBase
	{
		#region Fields

		private const int NoEventType = -1;

		private Control _syncControl;
		private readonly Queue<CustomEventDescriptor> _queueEvents = new Queue<CustomEventDescriptor>();

		#endregion

		#region Constructor

		private Sweeper()
		{
		}

		#endregion

		#region Singleton

		/// <summary>
		/// The instance is created eagerly. The null check in Instance only matters after Dispose
		/// clears this field; the next access then builds a new Sweeper with no subscribers.
		/// </summary>
		private static Sweeper _instance = new Sweeper();
		/// <summary>
		/// Экземпляр класса Sweeper.
		/// Singleton pattern
		/// </summary>
		public static Sweeper Instance
		{
			get
			{
				// Если экземпляр класса не создан, создадим его
				if (_instance == null)
				{
					// Если конструктор класса закрыт, обратимся к закрытому конструктору из открытого статического метода класса
					_instance = new Sweeper();
				}

				return _instance;
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Each of these properties is read and called directly after a null check. Assigning a
		/// handler with = replaces any earlier subscribers.
		/// </summary>
		public Action<CustomEventDescriptor> PartitionEvent { get; set; }

		public Action<CustomEventDescriptor> PartitionGroupEvent { get; set; }

		public Action<CustomEventDescriptor> RelayEvent { get; set; }

		public Action<CustomEventDescriptor> ExtinguisherEvent { get; set; }

		public Action<Guid, byte[][], InitialStateEventType> InitialStateEvent { get; set; }

		public Action<Guid, byte[][], InitialStateEventType> InitialBreakStateEvent { get; set; }
		
		public Action<Guid> FinalizeStateEvent { get; set; }

		#endregion

		#region Delegates

		public event Action CommunicationRestore;
		#endregion
		/// <summary>
		/// A null control makes InvokeRequired report false and makes the Invoke methods throw.
		/// </summary>
		public void SetOwnerControl(Control syncControl)
		{
			_syncControl = syncControl;
		}


		#region Overrides

		public override void BeforeProcess()
		{
		}

		public override void AfterProcess()
		{
		}

		public override void ObsoleteEvents(IEnumerable<CustomEventDescriptor> hwEvents)
		{
		}

		private void HandleRestoreCommunication()
		{
			if (CommunicationRestore != null)
			{
				CommunicationRestore();
			}
		}

        /// <summary>
        /// Runs the start-inquiry command for the event's segment. IsNeedSynchronize is cleared
        /// first, then set to the negation of the result, and set to true if the run throws, so the
        /// flag stays raised until an inquiry succeeds. GetNode runs outside the try, so a failure
        /// there reaches the caller.
        /// </summary>
        private void UpdateCurrentsAndVoltages(CustomEventDescriptor hwEvent)
        {
            //Эта функция добавлена для обновления  токов  и напряжений 
            //Определить новые значения  токов и напряжений
            bool result = false;
            var node = ApplicationManager.Instance.GetDataController().GetNode(this, hwEvent.GetSegment());
            try
            {
                ((Segment)node.Info).IsNeedSynchronize = false;
                Programmer prog = ApplicationManager.Instance.GetProgrammer();
                var startId = new Guid(Engine.LocalizedStrings.CommandIDs.StartInquirySegment);
                List<PairGuids> segments = new List<PairGuids>();
                segments.Add(new PairGuids(node.Guid));
                result = prog.Run(startId, segments, null);
                ((Segment)node.Info).IsNeedSynchronize = !result;
            }
            catch (Exception)
            {
                ((Segment)node.Info).IsNeedSynchronize = true;;
            }
        }

		/// <summary>
		/// Codes below 72, code 75 and codes 88 through 104 count as partitions. For example, 97
		/// falls in 88–104, so it is both a relay event and a partition event.
		/// </summary>
		private static bool IsPartition(int type)
		{
			return (type >= 88 && type < 105) || type < 72 || type == 75;
		}

		private static bool IsRelay(int type)
		{
			return type == 97;
		}

		private static bool IsRelaySwitch(int type)
		{
			return type == 74 || type == 72 || type == 75;
		}

		/// <summary>
		/// The checks below run in sequence and do not exclude one another, so one event can
		/// trigger several branches.
		/// </summary>
		public override void NewEvent(CustomEventDescriptor hwEvent)
		{
            // These types only flag the segment for resynchronisation here. Whether they also
            // reach subscribers depends on the type-code checks further down.
            switch ((EventType)hwEvent.GetEventType())
            {
                case EventType.PartitionSetGuardOnEvent:
                case EventType.PartitionSetGuardOffEvent:
                case EventType.PartitionResetFireTroubleEvent:
                case EventType.PartitionDisconnected:
                case EventType.PartitionNoneResponse:
                case EventType.PartitionConnected:
                case EventType.PartitionParamsChanged:
                    {
                        var node = ApplicationManager.Instance.GetDataController().GetNode(this, hwEvent.GetSegment());
                        ((Segment)node.Info).IsNeedSynchronize = true;
                    }
                    break;
                default: 
                    break;
                       
            }
			// Восстановление связи
			if (hwEvent is InternalEvent)
			{
				switch (((InternalEvent)hwEvent).EventType)
				{
					case InternalEventType.CommunicationRestore:
						HandleRestoreCommunication();
						break;
				}
			}

			// Обработка ошибки связи - оповещение в лог и остановка прослушивания сегмента
			if (hwEvent is InternalEvent)
			{
				var e = (InternalEvent)hwEvent;
				// Any of these four failures is logged and stops listening on that segment, which
				// raises FinalizeStateEvent for it.
				if (e.EventType == InternalEventType.ConnectionError
					|| e.EventType == InternalEventType.ConnectionTimeout
					|| e.EventType == InternalEventType.PortError
					|| e.EventType == InternalEventType.ConnectionLost)
				{
					ApplicationManager.Instance.GetLogger().Error(@"Ошибка! {0}. {1} {2}",
						e.EventType, e.GetSegment(), e.Message, e.Value);

					StopListenEvents(hwEvent.GetSegment());
				}
			}

			//Обработка разрыва связи всех сегментов
			if (hwEvent is InternalEvent)
			{
				var e = (InternalEvent)hwEvent;
				if (e.EventType == InternalEventType.BreakAllConnection)
				{
					ApplicationManager.Instance.GetLogger().Error(@"Ошибка! {0}. {1} {2}",
						e.EventType, e.GetSegment(), e.Message, e.Value);

					foreach (var seg in ApplicationManager.Instance.GetDataController().GetSegments(this, Guid.Empty))
					{
						StopListenEvents(seg.Guid);
					}
				}
			}


			// Обработка обновления устройств
			if (hwEvent.GetEventType() == NoEventType && hwEvent is InternalEvent)
			{
				if (((InternalEvent)hwEvent).EventType == InternalEventType.SynchronizeRequest)
				{
				    UpdateCurrentsAndVoltages(hwEvent);
				}
			}

			// Only live events flagged correct reach subscribers; journal events are excluded.
			if (hwEvent is SegmentEvent && ((SegmentEvent)hwEvent).EventMode != EventMode.Journal && ((SegmentEvent)hwEvent).IsCorrect)
			{
				// For type 97, RelayEvent runs here and then the partition handlers run as well.
				if (RelayEvent != null && IsRelay(hwEvent.GetEventType()))
				{
					RelayEvent(hwEvent);
				}

				if (IsPartition(hwEvent.GetEventType()))
				{
					if (PartitionEvent != null)
                        PartitionEvent(hwEvent);

					if (PartitionGroupEvent != null)
						PartitionGroupEvent(hwEvent);
				}

				// Code 75 passes both IsPartition and this check, so it reaches PartitionEvent,
				// PartitionGroupEvent and then RelayEvent.
				if (RelayEvent != null && IsRelaySwitch(hwEvent.GetEventType()))
				{
					RelayEvent(hwEvent);
				}
			}
		}

		/// <summary>
		/// Traffic events are skipped. Each remaining event is handled in its own try, so an
		/// exception in one is logged and the rest of the batch still runs. The outer catch logs a
		/// failure of the enumeration itself.
		/// </summary>
		public override void NewEvents(IEnumerable<CustomEventDescriptor> events)
		{
		    if (events == null)
		        return;
			CustomEventDescriptor hwEvent = null;

			try
			{
                foreach (var customEventDescriptor in events)
                {
                    hwEvent = customEventDescriptor;
                    if (hwEvent is TrafficEvent) continue;
                    try
                    {
                        NewEvent(hwEvent);
                    }
                    catch (Exception ex)
                    {
                        ApplicationManager.Instance.GetLogger().Error(string.Format(@"{0} ошибка при разборе новых событий", this.GetType().Name), ex);
                    }
                }
			}
			catch (Exception ex)
			{
				ApplicationManager.Instance.GetLogger().Error(string.Format(@"{0} ошибка при разборе новых событий", this.GetType().Name), ex);
			}
		}

		/// <summary>
		/// Calls each subscriber in turn with the same arguments. The loop sits inside one try, so
		/// an exception from one subscriber is logged and the subscribers after it are not called.
		/// </summary>
		public override void InitialState(Guid segmentGuid, byte[][] states, InitialStateEventType type)
		{
			try
			{
				if (InitialStateEvent != null)
				{
					foreach (Delegate d in InitialStateEvent.GetInvocationList())
					{
						var action = d as Action<Guid, byte[][], InitialStateEventType>;
						if (action != null)
							action(segmentGuid, states, type);
					}
				}
			}
			catch (Exception ex)
			{
				ApplicationManager.Instance.GetLogger().Error(string.Format(@"{0} ошибка начальной инициализации событий сегмента", this.GetType().Name), ex);
			}
		}

		public override void InitialBreakState(Guid segmentGuid, byte[][] states, InitialStateEventType type)
		{
			try
			{
				if (InitialBreakStateEvent != null)
				{
					foreach (Delegate d in InitialBreakStateEvent.GetInvocationList())
					{
						var action = d as Action<Guid, byte[][], InitialStateEventType>;
						if (action != null)
							action(segmentGuid, states, type);
					}
				}
			}
			catch (Exception ex)
			{
				ApplicationManager.Instance.GetLogger().Error(string.Format(@"{0} ошибка начального распознания ключевых событий", this.GetType().Name), ex);
			}
		}

		public override void BeforeInitStateEvent()
		{
		}

		public override void AfterInitStateEvent()
		{
		}

		public override void ClearEvents()
		{
		}

		public override Control SynchronizeObject()
		{
			return _syncControl;
		}

		/// <summary>
		/// Stopping only notifies the FinalizeStateEvent subscriber; no per-segment state is kept
		/// here.
		/// </summary>
		public override void StopListenEvents(Guid segmentGuid)
		{
			if (FinalizeStateEvent != null)
				FinalizeStateEvent(segmentGuid);
		}

		#endregion

		#region Override InvokeRequired

		public override IAsyncResult BeginInvoke(Delegate method, object[] args)
		{
			if (_syncControl == null)
				throw new NullReferenceException();
			return _syncControl.BeginInvoke(method, args);
		}

		public override object EndInvoke(IAsyncResult result)
		{
			if (_syncControl == null)
				throw new NullReferenceException();
			return _syncControl.EndInvoke(result);
		}

		public override object Invoke(Delegate method, object[] args)
		{
			if (_syncControl == null)
				throw new NullReferenceException();
			return _syncControl.Invoke(method, args);
		}

		/// <summary>
		/// Without an owner control this reports false, so callers run delegates on their own
		/// thread.
		/// </summary>
		public override bool InvokeRequired
		{
			get
			{
				if (_syncControl != null)
					return _syncControl.InvokeRequired;
				return false;
			}
		}

		#endregion

		#region IDisposable

		/// <summary>
		/// Clears the subscribers and the owner control when disposing. The singleton field is
		/// reset in either case, so Instance creates a new object on its next access.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				PartitionEvent = null;
				PartitionGroupEvent = null;
				RelayEvent = null;
				ExtinguisherEvent = null;
				InitialStateEvent = null;
				InitialBreakStateEvent = null;
				_syncControl = null;
			}

			base.Dispose(disposing);

			_instance = null;
		}

		#endregion
	}
}
