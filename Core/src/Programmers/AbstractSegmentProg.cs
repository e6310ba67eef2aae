/*
 * Default segment programmer: the descriptor getters return new empty dictionaries, the WirelEx
 * load hooks return false, and the build, synchronize and processing hooks return true. The
 * BaseProgrammer overrides report version 0 and give no read, clear or per-device maps. Three
 * private lists hold inputs, managers and outputs; each Add call replaces its list with a copy,
 * and each getter hands back the stored list itself. MapToObj throws NotSupportedException unless
 * a subclass overrides it.
 */
using System.Collections.Generic;

using Core.tree;

namespace Core.Programmers
{
    /// <summary>
    /// Программатор сегмента. Сам сегмент памяти не имеет: по умолчанию писать и читать нечего,
    /// описатели пусты, а версии программатора (плагины) переопределяют то, что у них есть.
    /// </summary>
    public abstract class AbstractSegmentProg : BaseProgrammer
    {
        /// <summary>
        /// Both WirelEx hooks return false unless overridden, so a caller sees every load or reload
        /// request fail.
        /// </summary>
        public virtual bool LoadWirelEx(DeviceTreeNode rropNode, string fileName) { return false; }
        public virtual bool ReloadWirelEx(DeviceTreeNode rropNode, string fileName) { return false; }
        /// <summary>
        /// Each descriptor getter builds a fresh dictionary on every call, so a caller may fill the
        /// result without affecting later calls.
        /// </summary>
        public virtual Dictionary<CustomTreeNode, DataMap> GetDevicesDescriptors(DeviceTreeNode ksNode, DeviceTreeNode currentRrop) { return new Dictionary<CustomTreeNode, DataMap>(); }
        public virtual Dictionary<CustomTreeNode, DataMap> GetPartitionsDescriptors(DeviceTreeNode ksNode, DeviceTreeNode currentRrop) { return new Dictionary<CustomTreeNode, DataMap>(); }
        public virtual Dictionary<CustomTreeNode, DataMap> GetPartitionGroupsDescriptors(DeviceTreeNode ksNode, DeviceTreeNode currentRrop) { return new Dictionary<CustomTreeNode, DataMap>(); }
        public virtual Dictionary<CustomTreeNode, DataMap> GetRelayGroupsDescriptors(DeviceTreeNode ksNode, DeviceTreeNode currentRrop) { return new Dictionary<CustomTreeNode, DataMap>(); }
        public virtual Dictionary<CustomTreeNode, DataMap> GetUsersDescriptors(DeviceTreeNode ksNode, DeviceTreeNode currentRrop) { return new Dictionary<CustomTreeNode, DataMap>(); }
        public virtual Dictionary<CustomTreeNode, DataMap> GetUserGroupsDescriptors(DeviceTreeNode ksNode, DeviceTreeNode currentRrop) { return new Dictionary<CustomTreeNode, DataMap>(); }
        /// <summary>
        /// These processing, build and synchronize hooks return true without doing anything, so a
        /// caller sees success for segments that have no such step.
        /// </summary>
        public virtual bool ProcessDevicesDescriptorsToString(Dictionary<CustomTreeNode, DataMap> maps) { return true; }
        public virtual bool ProcessDevicesDescriptorsToArray(Dictionary<CustomTreeNode, DataMap> maps) { return true; }
        public virtual bool BuildSegment(DeviceTreeNode node, bool itIsImport) { return true; }
        public virtual bool SynchronizeSegment(DeviceTreeNode node, bool itIsImport) { return true; }
        public virtual bool SynchronizeConfig(DeviceTreeNode ksNode, DeviceTreeNode node) { return true; }
        public virtual void DeleteUnusedIDs() { }

        #region Входы, управления и выходы сегмента

        /// <summary>
        /// The lists start empty, so the getters here never return null before any Add call;
        /// passing a null listInfo to an Add method throws from the List constructor.
        /// </summary>
        private List<BaseCustomInfo> inputs = new List<BaseCustomInfo>();
        private List<BaseCustomInfo> managers = new List<BaseCustomInfo>();
        private List<BaseCustomInfo> outputs = new List<BaseCustomInfo>();

        /// <summary>Запоминает входы сегмента</summary>
        public virtual void AddInputs(List<BaseCustomInfo> listInfo)
        {
            // Copies the argument, so later changes to the caller's list do not reach the stored
            // inputs; a second call discards the earlier inputs instead of appending to them.
            inputs = new List<BaseCustomInfo>(listInfo);
        }

        /// <summary>Запоминает управления сегмента</summary>
        public virtual void AddManagers(List<BaseCustomInfo> listInfo)
        {
            managers = new List<BaseCustomInfo>(listInfo);
        }

        /// <summary>Запоминает выходы сегмента</summary>
        public virtual void AddOutputs(List<BaseCustomInfo> listInfo)
        {
            outputs = new List<BaseCustomInfo>(listInfo);
        }

        public virtual List<BaseCustomInfo> GetInputs()
        {
            // Returns the stored list itself, not a copy, so a caller that modifies it changes
            // this programmer's inputs too.
            return inputs;
        }

        public virtual List<BaseCustomInfo> GetManagers()
        {
            return managers;
        }

        public virtual List<BaseCustomInfo> GetOutputs()
        {
            return outputs;
        }

        #endregion

        #region BaseProgrammer: у сегмента нет своей памяти

        public override byte GetVersion()
        {
            return 0;
        }

        public override List<DataMap> GetReadDataMaps(DeviceTreeNode ownerNode, bool main)
        {
            return new List<DataMap>();
        }

        public override List<DataMap> GetClearDataMaps()
        {
            return new List<DataMap>();
        }

        public override List<DataMap> GetDataMaps()
        {
            // Falls back to a new empty list when the inherited listDataMap field was never
            // assigned, so this override never returns null.
            return listDataMap ?? new List<DataMap>();
        }

        public override bool Programm(DeviceTreeNode node)
        {
            return true;
        }

        public override bool ReadConfig(DeviceTreeNode node)
        {
            return true;
        }

        public override bool ReadConfig(DeviceTreeNode ksNode, DeviceTreeNode node)
        {
            return true;
        }

        public override bool Clear(DeviceTreeNode node)
        {
            return true;
        }

        public override List<DataMap> GetDataMapsFor(DeviceCustomInfo info)
        {
            return new List<DataMap>();
        }

        public override void MapToObj(BaseCustomInfo ci, DataMap map)
        {
            // No maps exist here to unpack, so a subclass that produces maps has to override this
            // method.
            throw new System.NotSupportedException("Segment programmer has no memory maps to unpack");
        }

        #endregion
    }
}
