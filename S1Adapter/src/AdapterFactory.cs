/*
 * Creates, caches and closes S1 Adapter instances keyed by url and serial port name. A GetAdapter
 * call first reuses a cached adapter that is still open. Otherwise it rebuilds the port registry
 * from the current serial ports, constructs an Adapter by reflection, wraps it with LockedAdapter
 * and opens it while a progress form is shown. Opened adapters stay in _openedAdapters until
 * CloseAdapter, a matching CloseAdapterByNid or Finalise removes them. The constructor only
 * registers which address type goes with each adapter form name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core;
using BaseAdapter.Exceptions;
using BaseAdapter;

namespace S1Adapter {
    public class AdapterFactory : BaseAdapterFactory {
        /// <summary>
        /// For each url, maps the port names found by the last private GetDeviceList(url) call to
        /// the adapter type to build. It is rebuilt from scratch whenever GetAdapter needs a new
        /// adapter.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, Type>> _factories = new Dictionary<string, Dictionary<string, Type>>();
        /// <summary>
        /// Adapters opened here, keyed by url and then port name. An entry is handed out again only
        /// while it reports open.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, IAdapter>> _openedAdapters = new Dictionary<string, Dictionary<string, IAdapter>>();

        /// <summary>
        /// Инициализация конструктора
        /// </summary>
        public AdapterFactory() {
            // Fills the base adaptersForm with the address type for each form name. The plain
            // "node" entry and the LonCustomAddres entry both map to NodeAddres.
            adaptersForm.Add("LON адаптер SED01", typeof(Core.SegmentAddres));
            adaptersForm.Add("LON адаптер ADSC", typeof(Core.DomenAddres));
            adaptersForm.Add("LON адаптер UPI", typeof(Core.SegmentAddres));
            adaptersForm.Add("LON адаптер LTI", typeof(Core.NodeAddres));
            adaptersForm.Add("system", typeof(Core.DomenAddres));
            adaptersForm.Add("segment", typeof(Core.SegmentAddres));
            adaptersForm.Add("node", typeof(Core.NodeAddres));
            // прибор сегмента со своим адресом по умолчанию (LonDevice) на линии S1 - узел с его номером
            adaptersForm.Add(Core.LonCustomAddres.STRING_ID, typeof(Core.NodeAddres));
        }
        /// <summary>
        /// Завершении работы фабрики
        /// </summary>
        public override void Finalise() {
            // SelectMany flattens the two-level cache, so every adapter is closed and disposed
            // before the whole cache is emptied.
            foreach (KeyValuePair<string, IAdapter> adapter in _openedAdapters.SelectMany(adapter => adapter.Value)) {
                adapter.Value.Close();
                adapter.Value.Dispose();
            }

            _openedAdapters.Clear();
        }
        /// <summary>
        /// Получить список устройств
        /// </summary>
        /// <param name="url">Адрес устройства</param>
        /// <param name="segmentGuid">Ид Сегмента</param>
        /// <returns></returns>
        public override Dictionary<string, string> GetDeviceList(string url, Guid segmentGuid) {
            Dictionary<string, string> hPorts = new Dictionary<string, string>();
            List<string> strArray = Adapter.Enum();

            foreach (string str in strArray)
            {
                // Every serial port gets the same description. The url and segmentGuid arguments
                // do not change the result.
                hPorts.Add(str, "Протокол WEB-S");
            }
            return hPorts;
        }
        /// <summary>
        /// Получить список устройств по прокси
        /// </summary>
        /// <param name="serverName">Имя сервера</param>
        /// <param name="port">Номер порта</param>
        /// <param name="url">Адрес устройства</param>
        /// <returns></returns>
        public override Dictionary<string, string> GetDeviceListThruProxy(string serverName, int port, string url)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Получить адаптер
        /// </summary>
        /// <param name="url">Адрес устройства</param>
        /// <param name="name">Имя устройства</param>
        /// <param name="node">Индексы нод</param>
        /// <returns></returns>
        public override IAdapter GetAdapter(string url, string name, Core.tree.CustomTreeNode node) {
            // Without a tree node there is no device address, so the plain overload opens the port
            // with Open.
            if (node == null) return GetAdapter(url, name);

            IAdapter adapter;
            // A cached adapter is returned only if still open. A closed one is dropped, so the new
            // adapter can be added under the same name without a duplicate-key error.
            if (_openedAdapters.ContainsKey(url) && _openedAdapters[url].ContainsKey(name)) {
                adapter = _openedAdapters[url][name];
                if (adapter.IsOpen()) {
                    return adapter;
                }
                _openedAdapters[url].Remove(name);
            }

            // Rebuilds _factories from the current port list. A port that has vanished since the
            // last call then fails the check below with FoundAdapterException.
            GetDeviceList(url);

            if (!_factories.ContainsKey(url) || !_factories[url].ContainsKey(name)) {
                throw new FoundAdapterException(name);
            }

            Core.IAddres addres;
            // The system node's Info and this node's Info must both have the expected types.
            // Otherwise an ArgumentException with a localized message is thrown before any port is
            // touched.
            Core.DeviceTypes.System deviceCustomInfo_System = ((Core.tree.CustomTreeNode)node.System).Info as Core.DeviceTypes.System;
            if (deviceCustomInfo_System == null)
            {
                throw new ArgumentException(Localization.LocString.KeyToString("DrrtUpiTreeStateMachine.099"));
            }
            DeviceCustomInfo deviceCustomInfo_DRR = ((Core.tree.CustomTreeNode)node).Info as DeviceCustomInfo;
            if (deviceCustomInfo_DRR == null)
            {
                throw new ArgumentException(Localization.LocString.KeyToString("DrrtUpiTreeStateMachine.11"));
            }

            addres = deviceCustomInfo_DRR.Addres;
            // For anything but a segment controller, the address is rebuilt from the short domain,
            // the value 255, the node address and the crypto key. A segment controller keeps its
            // stored address.
            if (!(((Core.tree.CustomTreeNode)node).Info is Core.DeviceTypes.SegmentController))
            {
                addres = new Core.LonAddress(addres.ShortDomenAddres, 255, addres.NodeAddres, addres.GetCryptoKey()).ToIAddres();
            }

            OpenAdapterForm of = new OpenAdapterForm(false);
            try
            {
                // The progress form is shown and painted with Refresh and DoEvents before the
                // blocking open. It is disposed in finally even if opening throws.
                of.IsAllowed = true;
                of.Show();
                of.Refresh();
                Application.DoEvents();
                adapter = GetAdapter(url, name, addres, deviceCustomInfo_System, ((Core.tree.CustomTreeNode)node).SegmentGuid);
                of.Hide();
            }
            finally
            {
                of.Dispose();
            }
            return adapter;
        }

        private IAdapter GetAdapter(string url, string name) {
            IAdapter adapter = null;

            if (_openedAdapters.ContainsKey(url) && _openedAdapters[url].ContainsKey(name)) {
                adapter = _openedAdapters[url][name];
                if (adapter.IsOpen()) {
                    return adapter;
                }
                _openedAdapters[url].Remove(name);
            }

            GetDeviceList(url);

            if (!_factories.ContainsKey(url) || !_factories[url].ContainsKey(name)) {
                throw new FoundAdapterException(name);
            }

            OpenAdapterForm of = new OpenAdapterForm(false);
            try
            {
                of.IsAllowed = true;
                of.Show();
                of.Refresh();
                Application.DoEvents();
                // A null address and a null system make the private overload call Open(name), and
                // Guid.Empty goes to LockedAdapter.
                adapter = GetAdapter(url, name, null, null, Guid.Empty);
                of.Hide();
            }
            finally
            {
                of.Dispose();
            }
            return adapter;
        }
        /// <summary>
        /// Получить список адаптеров
        /// </summary>
        /// <param name="url">Адрес устройства</param>
        private void GetDeviceList(string url) {
            string adapter;
            // Clearing first leaves entries only for the url of the latest call. Without it,
            // AddFabric would throw on a port name already registered.
            _factories.Clear();

            List<string> strArray = Adapter.Enum();

            foreach (string str in strArray)
            {
                adapter = str;

                AddFabric<Adapter>(url, adapter);
            }
        }
        /// <summary>
        /// Получить прокси адаптер
        /// </summary>
        /// <param name="serverName">Имя сервера</param>
        /// <param name="port">Номер порта</param>
        /// <param name="url">Адрес устройства</param>
        /// <param name="name">Имя устройства</param>
        /// <param name="node">Индексы нод</param>
        /// <returns></returns>
        public override IAdapter GetProxyAdapter(string serverName, int port, string url, string name, Core.tree.CustomTreeNode node)
        {
            throw new NotImplementedException();
        }

        /*
     * Закрытие адаптера
     * adapter - интерфей адаптера
     */
        public override void CloseAdapter(IAdapter adapter)
        {
            if (adapter == null)
                return;

            while (adapter.IsOpen())
            {
                adapter.Close();
            }

            string keyUrl = null;
            string keyName = null;

            // Finds the cache entry by reference. Removal waits until after the loops, because
            // changing a Dictionary during foreach throws InvalidOperationException.
            foreach (KeyValuePair<string, Dictionary<string, IAdapter>> pair1 in _openedAdapters)
            {
                foreach (KeyValuePair<string, IAdapter> pair2 in pair1.Value)
                {
                    if (pair2.Value == adapter)
                    {
                        keyUrl = pair1.Key;
                        keyName = pair2.Key;
                        break;
                    }
                }
            }
            if (!String.IsNullOrEmpty(keyName))
            {
                _openedAdapters[keyUrl].Remove(keyName);
                // Clears only the local parameter; the caller's reference is unaffected.
                adapter = null;
            }
        }

        /*
         * Закрытие адаптера
         * nid - номер ноды
         */
        public override void CloseAdapterByNid(byte[] nid)
        {

            if (nid == null)
                return;

            string keyUrl = null;
            string keyName = null;

            foreach (KeyValuePair<string, Dictionary<string, IAdapter>> pair1 in _openedAdapters)
            {
                foreach (KeyValuePair<string, IAdapter> pair2 in pair1.Value)
                {
                    // Only open adapters are compared. Closed ones are skipped and stay in the
                    // cache.
                    if (pair2.Value.IsOpen())
                    {
                        IAddres addres = pair2.Value.GetAdapterNid();

                        // Its key is not recorded, so the entry stays cached as a closed adapter
                        // and is replaced by the next GetAdapter for that name.
                        if (addres == null)
                        {
                            // закрываем открытый адаптер для поиска устройств
                            while (pair2.Value.IsOpen())
                            {
                                pair2.Value.Close();
                            }
                        }
                        else
                        {
                            byte[] adrNid = addres.GetNID();

                            bool ok = true;
                            // Compares only the first nid.Length bytes, so adrNid must be at least
                            // that long and a shorter nid matches any identifier that starts with
                            // it. For example, {5,0,0} matches {5,0,0,1,2,7}.
                            for (int i = 0; i < nid.Length; i++)
                            {
                                if (adrNid[i] != nid[i])
                                {
                                    ok = false;
                                    break;
                                }
                            }
                            if (ok)
                            {
                                keyUrl = pair1.Key;
                                keyName = pair2.Key;
                                while (pair2.Value.IsOpen())
                                {
                                    pair2.Value.Close();
                                }
                                // Leaves the inner loop. The entry is removed after enumeration
                                // for the same reason as in CloseAdapter.
                                break;
                            }
                        }
                    }
                }
            }
            if (!String.IsNullOrEmpty(keyName))
            {
                _openedAdapters[keyUrl].Remove(keyName);
            }
        }
        /// <summary>
        /// Добавить адаптер
        /// </summary>
        /// <typeparam name="T">Тип</typeparam>
        /// <param name="url">Адрес устройства</param>
        /// <param name="name">Имя устройства</param>
        private void AddFabric<T>(string url, string name) {
            // Creates the per-url map on first use. Dictionary.Add throws ArgumentException if one
            // url gets the same name twice.
            if (!_factories.ContainsKey(url)) {
                _factories.Add(url, new Dictionary<string, Type>());
            }

            _factories[url].Add(name, typeof(T));
        }

        /// <summary>
        /// Получить адаптер
        /// </summary>
        /// <param name="url">Адрес устройства</param>
        /// <param name="name">Имя адаптера</param>
        /// <param name="addres">Кадрес устройства</param>
        /// <param name="domain">домен устройства</param>
        /// <returns></returns>
        private IAdapter GetAdapter(string url, string name, Core.IAddres addres, Core.DeviceTypes.System domain, Guid guid)
        {
            IAdapter adapter = null;

            try
            {
                // A missing url or name throws KeyNotFoundException, which the general catch turns
                // into OpenAdapterException.
                Type type = _factories[url][name];

                // The (string) constructor receives the url. LockedAdapter.Create then wraps the
                // result with the hardware event manager and the segment guid, and that wrapper is
                // what gets opened and cached.
                adapter = type.GetConstructor(new Type[1] { typeof(string) }).Invoke(new object[1] { url }) as Adapter;

                adapter = LockedAdapter.Create(adapter, Engine.ApplicationManager.Instance.GetHardwareEventManager(), guid);

                if (addres == null || domain == null)
                {
                    adapter.Open(name);
                }
                else
                {
                    // The crypto key is passed only when IsCryptoEnable is true, and null
                    // otherwise.
                    adapter.OpenWithAddress(name, addres, domain.IsCryptoEnable == true ? domain.CryptoKey : null);
                }

                if (!adapter.IsOpen())
                {
                    // Checked even when Open returned without throwing, so a closed adapter is
                    // never cached.
                    throw new OpenAdapterException(name);
                }

                // подстановка в структуру созданных адаптеров
                if (!_openedAdapters.ContainsKey(url))
                {
                    _openedAdapters.Add(url, new Dictionary<string, IAdapter>());
                }
                // The public callers have already returned any open entry for this name and
                // removed any closed one, so this Add finds no existing key.
                _openedAdapters[url].Add(name, adapter);
            }
            catch (BaseAdapterException e)
            {
                // On failure the adapter is closed before rethrowing. Adapter errors are wrapped
                // in a new BaseAdapterException, and all others become OpenAdapterException with
                // the port name.
                if (adapter != null)
                {
                    adapter.Close();
                }
                throw new BaseAdapterException(e);
            }
            catch (Exception)
            {
                if (adapter != null)
                {
                    adapter.Close();
                }
                throw new OpenAdapterException(name);
            }
            return adapter;
        }
    }
}
