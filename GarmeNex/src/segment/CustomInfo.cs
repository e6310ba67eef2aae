/*
 * Segment device info that binds a segment to a network interface node, an adapter name on that
 * interface and a hardware server. In server configuration mode, choosing a hardware server
 * schedules a background load of the adapter device list. AdapterName validation and the adapter
 * name converter read that list. An AutoResetEvent stops a new server choice from being taken
 * while a load runs. Display properties are switched on and off by the MonitoringStarted,
 * NeedLonInterfaceNameShow and HWServerEnabled values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Xml.Serialization;
using BaseAdapter;
using Core;
using Core.Attributes;
using Core.Common;
using Core.ConfigCreation;
using Core.DeviceTypes;
using Core.Programmers;
using Core.tree;
using Core.tree.TreeBuilders;
using Engine;
using Engine.Utils.TextGenerators;
using Localization;
using Localization.Attributes;

namespace GarmeNex.segment
{
    [Serializable]
    [XmlRoot(Namespace = "GarmeNex.segment")]
    public class CustomInfo : Core.DeviceTypes.Segment
    {
        private readonly DataController dc = ApplicationManager.Instance.GetDataController();
        protected Guid lonInterface = Guid.Empty;
        protected IModelCounter counter;
        /// <summary>
        /// Maps adapter name to adapter type as returned by GetDeviceList; it is not serialized, so
        /// it starts empty after loading until it is filled again.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, string> DeviceList;

        protected CustomInfo()
        {
            adapterType = "lon";
            addresType = "segment";
            DeviceList = new Dictionary<string, string>();
        }

        [Browsable(false)]
        public override string AdapterName
        {
            get { return adapterName; }
            // In server mode a non-empty name is accepted only if it is a key of the device list
            // for the current hardware server, or for local when there is none; adapterType then
            // takes that entry's value. An unknown name is ignored and the old one kept. Outside
            // server mode, or for an empty value, the name is stored unchecked.
            set
            {
                if ((ConfigModeSingle.GetMode() == Mode.SERVER) && (!string.IsNullOrEmpty(value)))
                {
                    var hwData = ApplicationManager.Instance.GetDataController().GetHWServerDataById(HWServer);
                    string address = "local";
                    if (hwData != null)
                    {
                        address = string.Format("{0}:{1}", hwData.Name, hwData.Port);
                    }
                    var tempDeviceList = ApplicationManager.Instance.GetDeviceList(address, Owner.SegmentGuid);
                    foreach (var ad in tempDeviceList)
                    {
                        if (value == ad.Key)
                        {
                            adapterName = value;
                            adapterType = ad.Value;
                            break;
                        }
                    }
                }
                else
                {
                    adapterName = value;
                }
            }
        }

        /// <summary>
        /// Always false, so the editable LonInterface and LonInterfaceName are shown and the
        /// disabled variants stay hidden.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public bool MonitoringStarted
        {
            get { return false; }
        }

        [Browsable(true)]
        [DynamicPropertyFilter("MonitoringStarted", "False")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [PropertyOrder(440)]
        [CategoryLocAttribute("@+Сервер аппаратуры", 2)]
        [DisplayNameLocAttribute("@+segment_CustomInfoID1044")]
        [TypeConverter(typeof(NetInterfaceConverter))]
        public Guid LonInterface
        {
            get
            {
                return lonInterface;
            }
            // In server mode, switching to a different interface clears the adapter name through
            // LonInterfaceName, so a name picked for the old interface is not kept; setting the
            // same value leaves it.
            set
            {
                if (ConfigModeSingle.GetMode() == Mode.SERVER)
                {
                    if (lonInterface != value)
                    {
                        LonInterfaceName = string.Empty;
                    }
                }
                lonInterface = value;
            }
        }

        [CategoryLocAttribute("@+Сервер аппаратуры", 2)]
        [PropertyOrder(130)]
        [DisplayNameLocAttribute("@+segment_CustomInfoID1044")]
        [DynamicPropertyFilter("MonitoringStarted", "True")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        public string DisabledLonInterface
        {
            // Shows the text of the tree node found for LonInterface, or the empty-choice text
            // when no node is found.
            get
            {
                var owner = dc.GetNode(this, LonInterface);
                if (owner == null)
                {
                    return LocString.KeyToString("@+segment_CustomInfoID627");
                }
                return owner.Text;
            }
        }

        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLocAttribute("@+Сервер аппаратуры", 2)]
        [DisplayNameLocAttribute("@+segment_CustomInfoID910")]
        [PropertyOrder(450)]
        [TypeConverter(typeof(AdapterNameConverterString))]
        [DynamicPropertyFilter("NeedLonInterfaceNameShow", "1")]
        public string LonInterfaceName
        {
            get
            {
                return adapterName;
            }
            // Writes the same adapterName field as AdapterName but skips the device list check, so
            // any value is taken.
            set
            {
                if ((ConfigModeSingle.GetMode() == Mode.SERVER) && (!string.IsNullOrEmpty(value)))
                {
                    adapterName = value;
                }
                else
                {
                    adapterName = value;
                }
            }
        }

        [DynamicPropertyFilter("NeedLonInterfaceNameShow", "2")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLocAttribute("@+Сервер аппаратуры", 2)]
        [DisplayNameLocAttribute("@+segment_CustomInfoID910")]
        [PropertyOrder(140)]
        [TypeConverter(typeof(AdapterNameConverterString))]
        public string DisabledLonInterfaceName
        {
            get
            {
                return adapterName;
            }
        }

        /// <summary>
        /// Returns 0 when no interface is set, which hides both name properties. 2 would select the
        /// read-only DisabledLonInterfaceName, but because MonitoringStarted is false the result is
        /// 1 whenever an interface is set.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public int NeedLonInterfaceNameShow
        {
            get
            {
                if (lonInterface == Guid.Empty)
                {
                    return 0;
                }
                if (MonitoringStarted)
                {
                    return 2;
                }
                return 1;
            }
        }

        /// <summary>
        /// Reads and writes the field directly; unlike the LonInterface setter, SetAdapterNode
        /// never clears the adapter name.
        /// </summary>
        public override Guid GetAdapterNode()
        {
            return lonInterface;
        }

        public override void SetAdapterNode(Guid node)
        {
            lonInterface = node;
        }

        public override string GetLonInterfaceName()
        {
            return AdapterName;
        }

        /// <summary>
        /// Writes the field directly, skipping the server-mode check in AdapterName.
        /// </summary>
        public override void SetLonInterfaceName(string newName)
        {
            adapterName = newName;
        }

        /// <summary>
        /// A cached counter is returned first. Under the configurator and workplace tree builders,
        /// the counter comes from the system tree node's info; it is not cached and is null if that
        /// info has none. Any other builder type gets a new SegmentSystemCounter for this concrete
        /// type, cached for later calls.
        /// </summary>
        public override IModelCounter GetCounter()
        {
            if (counter != null)
            {
                return counter;
            }
            if (dc.GetTreeBuilder().GetBuilderType() == BuilderTypeEnum.CONFIGURATOR)
            {
                var containModelCounter = ((CustomTreeNode)dc.GetSystemTreeNode()).Info as IContainModelCounter;
                return containModelCounter != null ? containModelCounter.GetCounter() : null;
            }
            if (dc.GetTreeBuilder().GetBuilderType() == BuilderTypeEnum.WORKPLACE)
            {
                var containModelCounter = ((CustomTreeNode) dc.GetSystemTreeNode()).Info as IContainModelCounter;
                return containModelCounter != null ? containModelCounter.GetCounter() : null;
            }
            counter = new SegmentSystemCounter(GetType());
            return counter;
        }

        public override string ToString()
        {
            return TextDecorator.Run(Owner);
        }

        #region HWServer
        [Browsable(false)]
        [XmlIgnore]
        public override int HWServerEnabled
        {
            // Returns 0 in the WMONITOR application, which hides HWServer and HWServerPort, and 1
            // elsewhere.
            get
            {
                return ApplicationManager.Instance.ApplicationType == ApplicationType.WMONITOR ? 0 : 1;
            }
        }

        /// <summary>
        /// Аппаратный сервер, в котором включены данные задачи, или -1, если выбраны все хс.
        /// </summary>
        [CategoryLocAttribute("@+Сервер аппаратуры", 2)]
        [DisplayNameLocAttribute("@+Компьютер")]
        [DynamicPropertyFilter("HWServerEnabled", "1")]
        [PropertyOrder(410)]
        [ReadOnly(false)]
        [TypeConverter(typeof(HWServerConverter))]
        public override int HWServer
        {
            get
            {
                return hwServer;
            }
            // In server mode the change is dropped if the event cannot be taken within 1 ms, which
            // happens while Callback is loading. Otherwise the pending timer is disposed,
            // DeviceList emptied, the value stored and the event released. A one-shot timer then
            // runs Callback after 500 ms, so several quick changes end in a single load for the
            // last value.
            set
            {
                if (ConfigModeSingle.GetMode() == Mode.SERVER)
                {
                    if (!autoEvent.WaitOne(1, false))
                        return;

                    if (timer != null)
                    {
                        timer.Dispose();
                    }
                    DeviceList.Clear();
                    hwServer = value;

                    autoEvent.Set();

                    timer = new Timer(Callback, autoEvent, 500, Timeout.Infinite);
                }
                else
                {
                    hwServer = value;

                    var hwData = dc.GetHWServerDataById(hwServer);
                    if (hwData != null)
                    {
                        string address = string.Format("{0}:{1}", hwData.Name, hwData.Port);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a timer thread. Resetting the event makes HWServer changes drop out during the
        /// load, and DoEvents lets the progress form paint before the blocking device list fetch.
        /// </summary>
        private void Callback(object stateInfo)
        {
            var autoResetEvent = (AutoResetEvent)stateInfo;
            autoResetEvent.Reset();
            // An exception anywhere in the load is swallowed, leaving DeviceList as the setter
            // emptied it; the finally block still releases the event.
            try
            {
            using (var form = new OpenAdapterForm(false))
            {
                form.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                form.TopMost = true;
                form.ShowInTaskbar = false;
                form.Show();
                form.Refresh();
                System.Windows.Forms.Application.DoEvents();
                var hwData = dc.GetHWServerDataById(hwServer);
                string address = "local";
                if (hwData != null)
                {
                    address = string.Format("{0}:{1}", hwData.Name, hwData.Port);
                }

                DeviceList = ApplicationManager.Instance.GetDeviceList(address, Owner.SegmentGuid);
                form.Hide();
            }
            }
            catch (Exception)
            {
            }
            finally
            {
                autoResetEvent.Set();
            }
        }

        private Timer timer;

        /// <summary>
        /// Starts signaled, so the first HWServer change in server mode is accepted.
        /// </summary>
        AutoResetEvent autoEvent = new AutoResetEvent(true);

        readonly BaseAdapterFactory nf = ApplicationManager.Instance.GetNetworkAdapter();

        /// <summary>
        /// Сетевой порт аппаратного сервера
        /// </summary>
        [XmlIgnore]
        [DynamicPropertyFilter("HWServerEnabled", "1")]
        [ReadOnly(true)]
        [CategoryLocAttribute("@+Сервер аппаратуры", 2)]
        [PropertyOrder(430)]
        [DisplayNameLocAttribute("@+Сетевой порт")]
        public string HWServerPort
        {
            get
            {
                // Negative values, such as -1 for all servers, and ids with no server record both
                // show a dash.
                if (hwServer < 0)
                {
                    return "-";
                }
                var hwData = dc.GetHWServerDataById(hwServer);
                if (hwData != null)
                {
                    return hwData.Port.ToString();
                }
                return "-";
            }
        }
        #endregion
    }
}
