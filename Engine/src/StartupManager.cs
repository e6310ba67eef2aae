/*
 * Manages segment monitoring, keeping one state reader per segment Guid and the last start result
 * for each segment. Starting is delegated to the reader runner of the System device at the root.
 * The runner fills the readers dictionary, while the Stop overloads stop, dispose and remove
 * readers and close their adapters. Data model events set up in the constructor keep states in
 * step with the segments of the tree. The monitoring interface maps onto Pause and Resume, so
 * readers survive a command.
 */
namespace Engine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Core;
    using Core.Common;
    using Core.tree;
    using DataManager;
    using DataManager.Events;

    public class StartupManager : Managment.IMonitoringManager
    {
        protected readonly DataController dc;

        /// <summary>
        /// One state reader per segment Guid. It is filled by the reader runner in Start and
        /// emptied by the Stop overloads.
        /// </summary>
        protected readonly Dictionary<Guid, BaseDeviceStateReader> readers = new Dictionary<Guid, BaseDeviceStateReader>();

        /// <summary>
        /// Last start result per segment. It is kept across Stop, reseeded with not-started entries
        /// on DataNew, and updated only by the Start overload that takes a collection.
        /// </summary>
        protected readonly Dictionary<Guid, StateReaderStartResult> states = new Dictionary<Guid, StateReaderStartResult>();

        protected readonly Core.Logger.Logger log;

        /// <summary>
        /// Guards needStop through the NeedStop property; the dictionaries and isStarted are used
        /// without it.
        /// </summary>
        protected object lockObject = new object();

        private bool needStop;

        protected bool isStarted;

        public StartupManager()
        {
            this.dc = ApplicationManager.Instance.GetDataController();
            this.log = ApplicationManager.Instance.GetLogger();

            // New data stops every reader and replaces states with a not-started entry for each
            // segment under Guid.Empty.
            ApplicationManager.Instance.GetDataModel().DataNew += (s, e) =>
                {
                    this.Stop();
                    this.states.Clear();
                    foreach (CustomTreeNode segment in ApplicationManager.Instance.GetDataController().GetSegments(this, Guid.Empty))
                    {
                        this.states.Add(segment.Guid, new StateReaderStartResult(false, string.Empty));
                    }
                };

            // Added nodes are resolved through the data controller, and only segments get an
            // entry. Dictionary.Add throws ArgumentException if a Guid is already present.
            ApplicationManager.Instance.GetDataModel().NodeAdd += (s, e) =>
                {
                    foreach (SegmentTreeNode segment in e.Guids.Select(guid => this.dc.GetNode(this, guid.NodeGuid)).OfType<SegmentTreeNode>())
                    {
                        this.states.Add(segment.Guid, new StateReaderStartResult(false, string.Empty));
                    }
                };

            ApplicationManager.Instance.GetDataModel().BeforeNodeDelete += (s, e) =>
                {
                    // Only segment Guids are handled. Each one's reader is stopped and disposed
                    // before the node goes, and its state entry is removed.
                    IEnumerable<TypedGuid> guids = e.Guids.Where(node => node.Type == typeof(SegmentTreeNode));
                    foreach (TypedGuid guid in guids)
                    {
                        this.Stop(guid.Guid);
                        this.states.Remove(guid.Guid);
                    }
                };
        }

        protected bool NeedStop
        {
            get
            {
                lock (this.lockObject)
                {
                    return this.needStop;
                }
            }

            set
            {
                lock (this.lockObject)
                {
                    this.needStop = value;
                }
            }
        }

        public bool IsStarted()
        {
            return this.isStarted;
        }

        /// <summary>
        /// A Paused reader also counts as started, since only Stoped returns false. A segment with
        /// no reader is not started.
        /// </summary>
        public bool IsStarted(Guid segmentGuid)
        {
            if (!this.readers.ContainsKey(segmentGuid))
            {
                return false;
            }

            return this.readers[segmentGuid].GetState() != StateReaderState.Stoped;
        }

        public bool IsPaused(Guid segmentGuid)
        {
            if (!this.readers.ContainsKey(segmentGuid))
            {
                return false;
            }

            return this.readers[segmentGuid].GetState() == StateReaderState.Paused;
        }

        /// <summary>
        /// An unknown segment gets a fresh not-started result rather than an exception.
        /// </summary>
        public StateReaderStartResult GetConnectionState(Guid segmentGuid)
        {
            if (!this.states.ContainsKey(segmentGuid))
            {
                return new StateReaderStartResult(false, string.Empty);
            }

            return this.states[segmentGuid];
        }

        public IEnumerable<KeyValuePair<Guid, StateReaderStartResult>> GetConnectionStates()
        {
            return this.states;
        }

        public void Pause(Guid segmentGuid)
        {
            // Pause is ignored until some start has succeeded; Resume below has no such check.
            if (!this.isStarted)
            {
                return;
            }

            if (!this.readers.ContainsKey(segmentGuid))
            {
                return;
            }

            this.readers[segmentGuid].Pause();
        }

        public void Resume(Guid segmentGuid)
        {
            if (!this.readers.ContainsKey(segmentGuid))
            {
                return;
            }

            this.readers[segmentGuid].Resume();
        }

        /// <summary>Опрос сегмента на время команды останавливается (пауза читателя), затем возобновляется.</summary>
        void Managment.IMonitoringManager.StopMonitoring(Guid segmentGuid)
        {
            Pause(segmentGuid);
        }

        void Managment.IMonitoringManager.StartMonitoring(Guid segmentGuid)
        {
            // Resume only acts on an existing reader, so a segment whose reader was stopped stays
            // without one.
            Resume(segmentGuid);
        }

        public void Stop()
        {
            // Each reader is stopped and disposed before its adapter is closed. Only an adapter
            // holding a non-zero port handle is closed, and states is left as it was.
            this.NeedStop = true;
            foreach (KeyValuePair<Guid, BaseDeviceStateReader> reader in this.readers)
            {
                reader.Value.Stop();
                reader.Value.Dispose();
                if (reader.Value.GetAdapter() == null)
                {
                    continue;
                }

                if (reader.Value.GetAdapter().GetHPort() != IntPtr.Zero)
                {
                    ApplicationManager.Instance.GetNetworkAdapter().CloseAdapter(reader.Value.GetAdapter());
                }
            }

            this.readers.Clear();
            this.isStarted = false;
        }

        public virtual StateReaderStartResult Start(Guid guid)
        {
            // Unlike the collection overload, this neither clears NeedStop nor records the result
            // in states. isStarted is only ever set to true here.
            StateReaderStartResult result = this.GetReaderRuner().Start(guid, this.readers, false, null);
            if (result.IsStarted)
            {
                this.isStarted = true;
            }

            return result;
        }

        public virtual IDictionary<Guid, StateReaderStartResult> Start(ICollection<Guid> guids)
        {
            this.NeedStop = false;
            // NeedStop is cleared before starting. resultDic must hold every requested Guid, or
            // the indexer throws KeyNotFoundException. isStarted becomes true if at least one
            // segment started, and failures do not reset it.
            IDictionary<Guid, StateReaderStartResult> resultDic = this.GetReaderRuner().Start(guids, this.readers, false, null);
            foreach (Guid guid in guids)
            {
                this.states[guid] = resultDic[guid];
                if (!resultDic[guid].IsStarted)
                {
                    continue;
                }

                this.isStarted = true;
            }

            return resultDic;
        }

        public void Stop(Guid senmentGuid)
        {
            // Unknown segments are ignored. This stops one reader without touching isStarted,
            // NeedStop or states.
            if (!this.readers.ContainsKey(senmentGuid))
            {
                return;
            }

            BaseDeviceStateReader reader = this.readers[senmentGuid];
            reader.Stop();
            reader.Dispose();
            if (reader.GetAdapter() != null && reader.GetAdapter().GetHPort() != IntPtr.Zero)
            {
                ApplicationManager.Instance.GetNetworkAdapter().CloseAdapter(reader.GetAdapter());
            }

            this.readers.Remove(senmentGuid);
        }

        public void Stop(IEnumerable<Guid> segmentGuids)
        {
            foreach (Guid guid in segmentGuids)
            {
                this.Stop(guid);
            }
        }

        public int ReadAllEventsStart()
        {
            // maxValue is overwritten on each pass, so the result is the GetMaxEvents value of the
            // last reader in dictionary order. With two readers reporting 100 and 50 in that order
            // it is 50, and with no readers it is 0.
            int maxValue = 0;
            foreach (KeyValuePair<Guid, BaseDeviceStateReader> keyValuePair in this.readers)
            {
                keyValuePair.Value.ReadAllEventsStart();
                maxValue = keyValuePair.Value.GetMaxEvents();
            }

            return maxValue;
        }

        public void ReadAllEventsStop()
        {
            foreach (KeyValuePair<Guid, BaseDeviceStateReader> keyValuePair in this.readers)
            {
                keyValuePair.Value.ReadAllEventsStop();
            }
        }
        
        public BaseDeviceStateReader GetStateReader(Guid segmentGuid)
        {
            if (!this.readers.ContainsKey(segmentGuid))
            {
                return null;
            }

            return this.readers[segmentGuid];
        }
        
        public bool IsCRCCorrect(Guid segmentGuid)
        {
            return this.GetReaderRuner().IsCRCCorrect(segmentGuid);
        }

        protected IReaderRuner GetReaderRuner()
        {
            // The runner comes from the first child of the root when that child's Info is a
            // System. Null is returned when there is no root, no child, or the child is not a
            // System device.
            CustomTreeNode net = this.dc.GetRootNode(this);
            if (net == null || net.Nodes.Count == 0)
            {
                return null;
            }

            CustomTreeNode node = net.Nodes[0] as CustomTreeNode;
            if (node == null || !(node.Info is Core.DeviceTypes.System))
            {
                return null;
            }

            return ((Core.DeviceTypes.System)node.Info).GetReaderRuner();
        }
    }
}
