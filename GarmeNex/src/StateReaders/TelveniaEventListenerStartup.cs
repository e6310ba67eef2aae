/*
 * Starts monitoring for a system with one segment. Start picks the first segment. InternalStart
 * checks its tree node and controller node, then either restarts a reader already held in the
 * shared readers dictionary or calls InternalRun. InternalRun opens the adapter, reads the
 * firmware version with GetVersionAndSet, and creates, starts and registers a new reader. A
 * failure closes the segment's adapter and is posted as an error event. The data controller,
 * logger and event manager are fetched from ApplicationManager when the object is constructed.
 */
namespace GarmeNex.StateReaders
{
	using BaseAdapter;
	using BaseAdapter.Exceptions;
	using Core;
	using Core.DeviceTypes;
	using Core.Events;
	using Core.tree;
	using Engine;
	using Localization;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using ILogger = Core.Logger.Logger;

	public class TelveniaEventListenerStartup : IReaderRuner
	{
		/// <summary>
		/// The result is never null. A missing tree node or controller node fails at once, and only
		/// a SegmentTreeNode can be started; any other node type ends in a failure with an empty
		/// message.
		/// </summary>
		public StateReaderStartResult InternalStart(Guid guid, IDictionary<Guid, BaseDeviceStateReader> readers)
		{
			StateReaderStartResult rec = null;

			var node = dc.GetNode(this, guid) as CustomTreeNode;
			if (node == null)
				return new StateReaderStartResult(false, string.Empty);

			var errorNode = dc.GetSegmentControllerNode(guid);
			if (errorNode == null)
			{
				// Если мы дополнительно не можeм достать у текущего объекта его родителя в соответствии с иерархией дерева, генерим ошибку.
				var msg = string.Format(LocString.KeyToString("@+SegmentConfigReaderID140"));
				log.Error(msg, false);
				return new StateReaderStartResult(false, msg);
			}

			if (node is SegmentTreeNode)
			{
				// A reader already stored under this guid is restarted instead of being rebuilt,
				// and its Start result becomes the outcome.
				if (!readers.ContainsKey(guid))
				{
					rec = InternalRun(node, readers);
				}
				else
				{
					rec = new StateReaderStartResult(readers[guid].Start(), string.Empty);
				}
			}

			// This covers both a failed start and a node that was not a segment. The adapter is
			// closed only when the node carries Segment info and its adapter node is found.
			if (rec == null || !rec.IsStarted)
			{
				Core.DeviceTypes.Segment device = node.Info as Core.DeviceTypes.Segment;
				if (device != null)
				{
					// Если запустить объект не удалось, отключим и его соединение.
					var adapterNode = dc.GetNode(this, device.GetAdapterNode());
					if (adapterNode != null)
						ApplicationManager.Instance.CloseAdapter(adapterNode);
				}

				return rec ?? new StateReaderStartResult(false, string.Empty);
			}

			return rec;
		}

		/// <summary>
		/// Запуск устройства
		/// </summary>
		/// <param name="node">Описатель устройства</param>
		/// <returns></returns>
		private StateReaderStartResult InternalRun(CustomTreeNode node, IDictionary<Guid, BaseDeviceStateReader> readers)
		{
			var errorNode = dc.GetSegmentControllerNode(this, node.Guid);
			if (errorNode == null)
				return new StateReaderStartResult(false, LocString.KeyToString("@+BshesEventListenerStartupID301"));

			var adapterName = errorNode.Segment.GetDeviceInfo().AdapterName;
			if (string.IsNullOrEmpty(adapterName))
				return new StateReaderStartResult(false, LocString.KeyToString("@+BshesEventListenerWrongAdapter"));

			IAdapter rootAdapter;
			// A BaseAdapterException from the adapter lookup or from the version read becomes a
			// failed result carrying the exception message.
			try
			{
				rootAdapter = ApplicationManager.Instance.GetAdapter(errorNode.SegmentGuid);
				if (rootAdapter == null)
				{
					return new StateReaderStartResult(false, string.Format(LocString.KeyToString("@+BshesEventListenerStartupID1041"), adapterName));
				}
				if (!GetVersionAndSet(errorNode.Info as DeviceCustomInfo))
					return new StateReaderStartResult(false, LocString.KeyToString("@+DeviceStateReaderID559"));
			}
			catch (BaseAdapterException exception)
			{
				return new StateReaderStartResult(false, exception.Message);
			}

			var info = errorNode.Info as DeviceCustomInfo;
			if (info == null)
				return new StateReaderStartResult(false, LocString.KeyToString("@+BshesEventListenerStartupID666"));

			// The new reader is keyed by the guid of the controller node's parent device, not by
			// the segment guid passed in.
			var baseDevice = (DeviceTreeNode)dc.GetNode(null, errorNode.ParentGuid);
			var nodeGuid = baseDevice.Guid;

			var system = node.System.Info as Core.DeviceTypes.System;
			var reader = system.GetDeviceStateReader(eventManager, rootAdapter, nodeGuid);
			// A reader whose Start fails is disposed and not stored, so this method adds only
			// readers that started.
			if (!reader.Start())
			{
				reader.Dispose();
				return new StateReaderStartResult(false, LocString.KeyToString("@+DeviceStateReaderID559"));
			}
			readers.Add(nodeGuid, reader);
			return new StateReaderStartResult(true, string.Empty);
		}

		/// <summary>
		/// Запуск устройства
		/// </summary>
		/// <param name="guid">Идентификатор устройства</param>
		/// <param name="readers">Запущенные читатели состояния</param>
		/// <returns></returns>
		public StateReaderStartResult Start(Guid guid, IDictionary<Guid, BaseDeviceStateReader> readers)
		{
			var result = InternalStart(guid, readers);
			// A failed start is also raised as an Error internal event, stamped with the local
			// time and carrying the failure message, through the hardware event manager.
			if (!result.IsStarted)
			{
				var manager = ApplicationManager.Instance.GetHardwareEventManager();
				var evs = new List<CustomEventDescriptor>
				{
					new InternalEvent(guid, InternalEventType.Error, DateTime.Now, result.Message),
				};
				manager.NewEvent(evs);
			}
			return result;
		}

		public IDictionary<Guid, StateReaderStartResult> Start(IEnumerable<Guid> guids, IDictionary<Guid, BaseDeviceStateReader> readers)
		{
			// Only the first segment of the configuration is started. The result is keyed by that
			// segment's guid, or by Guid.Empty with a failed result when there is no segment.
			var results = new Dictionary<Guid, StateReaderStartResult>();

			// Находим сегмент.
			var node = dc.GetSegments(this, Guid.Empty).FirstOrDefault() as CustomTreeNode;
			if (node != null)
			{
				// Начинаем его мониторить.
				results.Add(node.Guid, Start(node.Guid, readers));
			}
			else
			{
				// Если его нет, ругаемся.
				results.Add(Guid.Empty, new StateReaderStartResult(false, string.Empty));
			}
			return results;
		}

		/// <summary>
		/// Reads two bytes of controller RAM at the device address, retrying up to four times until
		/// a reply with data arrives, and stores the second byte as the firmware version. Returns
		/// false for missing info, an empty adapter name, no adapter, or four replies without data.
		/// </summary>
		private bool GetVersionAndSet(DeviceCustomInfo info)
		{
			if (info == null)
				return false;

			var segNode = info.Owner.Segment;
			var adapterName = segNode.GetDeviceInfo().AdapterName;
			if (string.IsNullOrEmpty(adapterName))
				return false;

			var adapter = ApplicationManager.Instance.GetAdapter(segNode.Guid);
			if (adapter == null)
				return false;

			BaseMessage msgVersion = null;

			for (var i = 0; i < 4; ++i)
			{
				msgVersion = adapter.ReadRAM(info.Addres, 2, 0);
				if (msgVersion != null && msgVersion.Data != null)
					break;
			}

			if (msgVersion == null || msgVersion.Data == null)
				return false;

			info.FirmwareVersion = msgVersion.Data[1];
			return true;
		}
		private readonly Engine.DataController dc = ApplicationManager.Instance.GetDataController();
		private readonly ILogger log = ApplicationManager.Instance.GetLogger();
		private readonly Core.IBaseHWEventManager eventManager = ApplicationManager.Instance.GetHardwareEventManager();


		public StateReaderStartResult Start(Guid guid, IDictionary<Guid, BaseDeviceStateReader> readers, bool needEventsSync, Func<Guid, short> getLastEvent)
		{
			return Start(guid, readers);
		}

		public IDictionary<Guid, StateReaderStartResult> Start(IEnumerable<Guid> guids, IDictionary<Guid, BaseDeviceStateReader> readers, bool needEventsSync, Func<Guid, short> getLastEvent)
		{
			return Start(guids, readers);
		}


		public bool IsCRCCorrect(Guid segmentGuid)
		{
			return true;
		}
	}
}
