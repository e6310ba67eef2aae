/*
 * Holds one process-wide set of services. The rest of the engine registers them at startup through
 * the Register methods and later fetches them through the Get methods or properties. Most of these
 * getters return null until the matching registration has run. The network region turns a segment
 * GUID or an adapter name into an open IAdapter. It finds tree nodes through the registered
 * DataController, connects directly or through a proxy depending on whether the registered
 * Programmer has a CommandExecutor, and checks firmware version and network address before
 * returning the adapter. Dispose stops the startup manager and disposes the listener and both
 * event managers.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Telvanor.Configuration;
using BaseAdapter.Exceptions;
using Core;
using Core.Common;
using Core.Controls;
using Core.DeviceTypes;
using Core.Licenses;
using Core.Logger;
using Core.Managment;
using Core.tree;
using DataManager;
using Engine.Controls;
using Engine.EventParser;
using Engine.Managment;
using Engine.Reports;
using Engine.Sweepers;
using Engine.Update;
using Engine.Utils.IconManager;
using Localization;
using DataManager.Events;
using Engine.Events;
using Engine.Utils;

#endregion

namespace Engine
{
	public sealed partial class ApplicationManager : IDisposable
	{
		private ResourceManager resourceManager;
		private IIconManager iconManager;
		private IDataModel dataModel;
		private DataController dataController;
		private BaseAdapterFactory networkAdapter;
		private Programmer programmer;
		private EventManager eventManager;
		private IBaseHWEventManager hwEventManager;
		private EventCollection eventCollection;
		private ConfigurationCheker configurationCheker;
		private IReportViewer reportViewer;
		private StartupManager manager;
		private BaseListenerManager listener;
		private IEventsLoader eventsLoader;
		private IFirmwareUpdater firmwareUpdater;
		private ApplicationType appType;
		private ViewerManager viewer;
		private readonly MonitoringManagerFactory monitoringManagerFactory;
		private string serverName = "127.0.0.1";
		private int serverPort = 3252;
		/// <summary>
		/// Keyed by sweeper type, so each type can hold only one sweeper.
		/// </summary>
		private readonly Dictionary<SweeperType, ManagmentSweeper> sweepers =
		new Dictionary<SweeperType, ManagmentSweeper>();

		#region Constructors and Destructors

		/// <summary>
		/// Private so that only the static field below creates the instance. The license manager,
		/// management info and monitoring factory get defaults here; every other service stays null
		/// until registered.
		/// </summary>
		private ApplicationManager()
		{
			LicenseManager = new StubLicenseManager();
			eventCollection = EventCollection.Instance;
			ManagmentInfo = new BaseManagmentInfo();
			monitoringManagerFactory = new MonitoringManagerFactory();
			resourceManager = new ResourceManager();
		}

		#endregion

		#region Properties

		public string GetServerName()
		{
			return serverName;
		}

		public void SetServerName(string serverName)
		{
			this.serverName = serverName;
		}

		public int GetServerPort()
		{
			return serverPort;
		}

		public void SetServerPort(int serverPort)
		{
			this.serverPort = serverPort;
		}

		/// <summary>
		/// Returns the same field as GetServerPort, so the proxy calls below and SetServerPort
		/// share one port value.
		/// </summary>
		public int GetProxyServerPort()
		{
			return serverPort;
		}

		public MonitoringManagerFactory MonitoringManagerFactory
		{
			get { return monitoringManagerFactory; }
		}

		public ILicenseManager LicenseManager { get; set; }

		/// <summary>
		/// Built by the static initializer, so Instance normally returns this object without
		/// creating a new one.
		/// </summary>
		private static ApplicationManager instance = new ApplicationManager();

		public static ApplicationManager Instance
		{
			get
			{
				if (instance == null)
					instance = new ApplicationManager();
				return instance;
			}
		}

		public Logger GetLogger()
		{
			return LoggerSingleton.Instance.Logger;
		}

		public void PresentSelf(ApplicationType appType)
		{
			this.appType = appType;
		}

		private bool isDisposed;

		public ApplicationType ApplicationType
		{
			get { return appType; }
		}

		#endregion

		public void RegisterNetworkAdapter(BaseAdapterFactory adapter)
		{
			networkAdapter = adapter;
		}

		/// <summary>
		/// The model must be non-null because it is subscribed to at once. Calling this again adds
		/// another NodeEdit subscription on the new model.
		/// </summary>
		public void RegisterDataManager(IDataModel model, DataController controller)
		{
			dataModel = model;
			dataController = controller;
			dataModel.NodeEdit += OnHWUserEdit;
		}

		/// <summary>
		/// Reacts only when the edited node is the logged-in user's own node. It then rebuilds the
		/// current user from the node's number, login and password, but keeps the rights already
		/// held by the current user.
		/// </summary>
		private void OnHWUserEdit(object sender, DataEvent e)
		{
			if (Telvanor.Configuration.Configuration.Instance.CurrentUser.GetUserGuid() != e.Guid)
				return;
			var user = dataController.GetNode(this, e.Guid) as SYSUserTreeNode;
			if (user == null)
				return;

			UserRights userRights = Telvanor.Configuration.Configuration.Instance.CurrentUser.GetUserRights();
			var userConfiguration = Telvanor.Configuration.Configuration.Instance;
			ApplicationUser cUser = new ApplicationUser(user.UserInfo.Number, user.UserInfo.Login, user.UserInfo.Password, userRights);
			cUser.Guid = e.Guid;
			userConfiguration.CurrentUser = cUser;
		}

		public void RegisterProgrammer(Programmer programmer)
		{
			this.programmer = programmer;
		}

		public void RegisterEventManager(EventManager manager)
		{
			eventManager = manager;
		}

		public void RegisterReportViewer(IReportViewer repViewer)
		{
			reportViewer = repViewer;
		}

		public void RegisterStartupManager(StartupManager manager)
		{
			this.manager = manager;
		}

		public void RegisterListenerManager(BaseListenerManager listener)
		{
			this.listener = listener;
		}

		public void RegisterViewerManager(ViewerManager viewer)
		{
			this.viewer = viewer;
		}

		public void RegisterImages()
		{
			// Loads icons embedded in the assembly that declares this class and adds them to the
			// shared resource manager.
			resourceManager.AddIcons(IconsLoader.Load(Assembly.GetAssembly(GetType())));
		}

		public void RegisterManagmentSweeper(SweeperType sweeperType, ManagmentSweeper sweeper)
		{
			// Dictionary.Add throws ArgumentException if a sweeper of this type is already
			// registered.
			sweepers.Add(sweeperType, sweeper);
		}

		public EventManager GetEventManager()
		{
			return eventManager;
		}

		public ResourceManager GetResourceManager()
		{
			return resourceManager;
		}

		public void RegisterIconManager(IIconManager manager)
		{
			iconManager = manager;
		}

		public IIconManager GetIconManager()
		{
			// Falls back to a default IconManager the first time it is asked for when none was
			// registered, and keeps that one for later calls.
			return iconManager ?? (iconManager = new IconManager());
		}

		public IDataModel GetDataModel()
		{
			return dataModel;
		}

		public DataController GetDataController()
		{
			return dataController;
		}

		public StartupManager GetEventStartupManager()
		{
			return manager;
		}

		public BaseAdapterFactory GetNetworkAdapter()
		{
			return networkAdapter;
		}

		public ManagmentSweeper GetManagmentSweeper(SweeperType sweeperType)
		{
			// The indexer throws KeyNotFoundException for a type that was never registered.
			return sweepers[sweeperType];
		}

		#region Network

		/// <summary>
		/// Returns null when the node's info is not a Segment. The text built from the hardware
		/// server record is passed to the direct call as its first argument and to the proxy call
		/// as its third argument.
		/// </summary>
		public Dictionary<String, String> GetDeviceList(DeviceTreeNode segmentNode)
		{
			var segment = segmentNode.Info as Segment;
			if (segment == null)
				return null;
			var server = dataController.GetHWServerDataById(segment.HWServer);
			var comment = "";
			if (server != null)
				comment = String.Format("этот адаптер облуживается сервером {0} адрес которого {1}", server.Name, server.Port);
			{
				// A null CommandExecutor means direct mode; otherwise the device list is fetched
				// through the proxy at the configured server name and port.
				if (programmer.CommandExecutor == null)
					return networkAdapter.GetDeviceList(comment, segmentNode.Guid);
				return networkAdapter.GetDeviceListThruProxy(GetServerName(), GetProxyServerPort(), comment);
			}
		}

		public Dictionary<String, String> GetDeviceList(string url, Guid segmentGuid)
		{
			if (programmer.CommandExecutor == null)
				return networkAdapter.GetDeviceList(url, segmentGuid);
			return networkAdapter.GetDeviceListThruProxy(GetServerName(), GetProxyServerPort(), url);
		}

		/// <summary>
		/// Resolves the segment node, reads its adapter name and adapter node, then connects
		/// through GetAdapterInt, which throws on failure. It returns null when the node is missing
		/// or has no adapter name.
		/// </summary>
		public IAdapter GetAdapter(Guid segmentGuid)
		{
			var node = dataController.GetNode(this, segmentGuid) as DeviceTreeNode;
			if (node == null)
				return null;
			var adapterName = node.GetDeviceInfo().AdapterName;
			if (String.IsNullOrEmpty(adapterName))
				return null;
			var segment = node.Info as Segment;
			var adapterNode = dataController.GetNode(this, segment.GetAdapterNode());
			var comment = "";
			// The hardware server itself skips the lookup, so its comment stays empty.
			if (ApplicationType != ApplicationType.HardwareServer)
			{
				var server = dataController.GetHWServerDataById(segment.HWServer);
				if (server != null)
					comment = String.Format("этот адаптер облуживается сервером {0} адрес которого {1}", server.Name, server.Port);
			}
			return GetAdapterInt(comment, adapterName, adapterNode);
		}

		/// <summary>
		/// Performs the same lookups as GetAdapter(Guid) but returns the adapter's tree node
		/// without opening a connection.
		/// </summary>
		public CustomTreeNode GetAdapterNode(Guid segmentGuid)
		{
			var node = dataController.GetNode(this, segmentGuid) as DeviceTreeNode;
			if (node == null)
				return null;
			var adapterName = node.GetDeviceInfo().AdapterName;
			if (String.IsNullOrEmpty(adapterName))
				return null;
			var segment = node.Info as Segment;
			return dataController.GetNode(this, segment.GetAdapterNode());
		}

		/// <summary>
		/// With no node, it only chooses direct or proxy and returns the adapter unchecked. With a
		/// node, the node's info must be a LonDevice. The adapter is then checked for version,
		/// subnet address and address uniqueness. Each failing check closes the adapter before
		/// throwing, so callers never receive a failed adapter still open.
		/// </summary>
		private IAdapter GetAdapterInt(string url, string name, CustomTreeNode node)
		{
			if (node == null)
			{
				if (programmer == null || programmer.CommandExecutor == null)
					return networkAdapter.GetAdapter(url, name, node);
				return networkAdapter.GetProxyAdapter(GetServerName(), GetProxyServerPort(), url, name,
								node);
			}

			var item = node.Info as LonDevice;
			if (item == null)
				throw new BaseAdapterException(LocString.KeyToString(LocalizationStrings.LocStrings.ERR_WRONG_HANDLE));
			IAdapter adapter = null;
			if (programmer.CommandExecutor == null)
				adapter = networkAdapter.GetAdapter(url, name, node);
			else
				adapter = networkAdapter.GetProxyAdapter(GetServerName(), GetProxyServerPort(), url, name,
								node);
			// Adapters whose name contains "LocalSLot" skip the version check; for example, a
			// version of 2 on any other adapter is rejected.
			if (!name.Contains("LocalSLot") && adapter.GetVersion() < 3)
			{ 	//старые прошивки мы не поддерживаем
				networkAdapter.CloseAdapter(adapter);
				throw new BaseAdapterException(String.Format(LocString.KeyToString(LocalizationStrings.LocStrings.ERR_NOT_SUPPORTED_FIRMWARE),
													 BaseAdapterException.GetName(name)));
			}
			// Stores the adapter's reported version on the device and marks the configuration as
			// changed so the new value is noticed.
			if (adapter.GetVersion() != item.FirmwareVersion)
			{
				item.FirmwareVersion = adapter.GetVersion();
				GetConfigurationCheker().Touch();
			}
			IAddres id = adapter.GetAdapterNid();
			if (id == null)
			{
				networkAdapter.CloseAdapter(adapter);
				throw new BaseAdapterException(String.Format(LocString.KeyToString(LocalizationStrings.LocStrings.ERR_NOT_POSIBLE_GET_SUBNET),
													 name));
			}
			string nid = Arrays.ArrayToString(id.GetNID());
			//для серий east
			if (item.Type == (int)LonDeviceType.dtLonDeviceTypeDevice)
			{
				if (item.SubType == 3)
				{
					var message = adapter.ReadRAM(null, 6, 7);
					if (message != null && message.Data != null)
						item.MacAddres = Arrays.ArrayToString(message.Data);
				}
			}
			//для серии 4000 с синицами, из-за проблемы вшивания адреса в базу
			if (item.Addres.GetNID() != null)
			{
				string nidFromItem = Arrays.ArrayToString(item.Addres.GetNID());
				if (nidFromItem != nid)
				{
					networkAdapter.CloseAdapter(adapter);
					throw new BaseAdapterException(LocString.KeyToString(LocalizationStrings.LocStrings.ERR_ADDRES_DOUBLE));
				}
				dataController.DeleteNid(this, nidFromItem);
			}
			// A NID owned by a different node is a duplicate address and is rejected. A NID owned
			// by this node is accepted, and a new NID is mapped to this node.
			if (dataController.IsContainsNid(this, nid))
			{
				CustomTreeNode exNode = dataController.GetNode(this, nid);
				if (exNode.Guid != node.Guid)
				{
					networkAdapter.CloseAdapter(adapter);
					throw new BaseAdapterException(String.Format(LocString.KeyToString(LocalizationStrings.LocStrings.ERR_DOUBLE_ADDRES_EX),
														 exNode.Text));
				}
			}
			else
				dataController.SetNid(this, nid, node);
			// Writes the adapter's NID back onto the device so that later connections compare
			// against it.
			item.Addres.SetNID(id.GetNID());
			return adapter;
		}

		public IAdapter GetAdapter(string name)
		{
			return GetAdapter(name, null);
		}

		public IAdapter GetAdapter(string name, CustomTreeNode node)
		{
			return GetAdapter("", name, node);
		}

		/// <summary>
		/// Turns every exception from GetAdapterInt into a log entry and an error dialog, and
		/// returns null in that case. Callers must therefore check for null instead of catching.
		/// </summary>
		public IAdapter GetAdapter(string url, string name, CustomTreeNode node)
		{
			IAdapter adapter = null;
			try
			{
				adapter = GetAdapterInt(url, name, node);
			}
			catch (BaseAdapterException exc)
			{
				GetLogger().Error("Ошибка связи с адаптером", exc);
				ShowWindow(exc.Message);
				if (adapter != null)
				{
					networkAdapter.CloseAdapter(adapter);
					adapter = null;
				}
			}
			catch (Exception exc)
			{
				GetLogger().Error("Ошибка связи с адаптером", exc);
				ShowWindow(String.Format(LocString.KeyToString(LocalizationStrings.LocStrings.UNKNOWN_ADAPTER), name));
				if (adapter != null)
				{
					networkAdapter.CloseAdapter(adapter);
					adapter = null;
				}
			}
			return adapter;
		}

		private static void ShowWindow(string message)
		{
			// The dialog result is not used; the box only informs the user.
			DialogResult result = Core.MessageBox.Show(message,
				LocString.KeyToString(LocalizationStrings.LocStrings.ERR_ADAPTER_CONNECT),
				MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Does nothing unless the node's info is a NetworkAdapter with an address, and closes the
		/// connection matching that address's NID.
		/// </summary>
		public void CloseAdapter(CustomTreeNode node)
		{
			if (node == null)
				return;
			var item = node.Info as NetworkAdapter;
			if (item == null || item.Addres == null)
				return;
			networkAdapter.CloseAdapterByNid(item.Addres.GetNID());
		}

		public void CloseAdapter(IAdapter adapter)
		{
			networkAdapter.CloseAdapter(adapter);
		}

		#endregion

		public Programmer GetProgrammer()
		{
			return programmer;
		}

		public ConfigurationCheker GetConfigurationCheker()
		{
			return configurationCheker;
		}

		/// <summary>
		/// Marks the configuration as changed when the node's PositionChanged flag is set, then
		/// lets the node update its own state. RegisterConfigurationCheker must have run first, or
		/// this call hits a null checker.
		/// </summary>
		public void Programmed(CustomTreeNode node)
		{
			if ((node.State & TreeNodeState.PositionChanged) == TreeNodeState.PositionChanged)
				GetConfigurationCheker().Touch();
			node.Programmed();
		}

		public void RegisterConfigurationCheker()
		{
			// Replaces the checker with a freshly created instance passed through the base
			// checker's reinitialization.
			configurationCheker = (ConfigurationCheker)BaseConfigurationChecker.ReinitializeChecker(ConfigurationCheker.CreateNewInst());
		}

		/// <summary>Регистрирует менеджер событий(БС). </summary>
		/// <param name="manager">менеджер событий для регистрации</param>
		public void RegisterHardwareEventManager(IBaseHWEventManager manager)
		{
			hwEventManager = manager;
		}

		public void RegisterFirmwareUpdater(IFirmwareUpdater updater)
		{
			firmwareUpdater = updater;
		}

		public IBaseHWEventManager GetHardwareEventManager()
		{
			return hwEventManager;
		}

		public EventCollection GetEventCollection()
		{
			return eventCollection;
		}

		public DevicesCollection GetDevicesCollection()
		{
			return DevFactory.Instance.GetDevicesCollection();
		}

		public EventParserFactory GetEventParserFactory()
		{
			return EventParserFactory.Instance;
		}

		public BaseManagmentInfo ManagmentInfo { get; set; }

		/// <summary>Возвращает вьюер для отчетов</summary>
		public IReportViewer GetReportViewer()
		{
			return reportViewer;
		}

		public BaseListenerManager GetListenerManager()
		{
			return listener;
		}

		public ViewerManager GetViewerManager()
		{
			return viewer;
		}

		public void RegisterEventsLoader(IEventsLoader loader)
		{
			eventsLoader = loader;
		}

		public IEventsLoader GetEventsLoader()
		{
			return eventsLoader;
		}

		public IFirmwareUpdater FirmwareUpdater
		{
			get { return firmwareUpdater; }
		}

		#region IDispose

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// isDisposed makes repeat calls do nothing. Managed services are released only when this
		/// is called from Dispose.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				isDisposed = true;
				if (disposing)
				{
					DisposeManagedResources();
				}
			}
		}

		/// <summary>Останавливает чтение событий и освобождает зарегистрированные менеджеры.</summary>
		private void DisposeManagedResources()
		{
			// Each service is skipped when it was never registered.
			if (manager != null)
				manager.Stop();
			if (listener != null)
				listener.Dispose();
			if (hwEventManager != null)
				hwEventManager.Dispose();
			if (eventManager != null)
				eventManager.Dispose();
		}

		#endregion
	}
}
