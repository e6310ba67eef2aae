using System.Collections.Generic;

using Core.tree;

namespace Core.Programmers
{
    /// <summary>
    /// Common contract for device programmers: version, the maps to read, clear and write, and the
    /// memory operations each device type implements.
    /// </summary>
    public abstract class BaseProgrammer
    {
        /// <summary>
        /// Left for derived classes to fill; the segment programmer's GetDataMaps returns
        /// listDataMap when it is set.
        /// </summary>
        protected DataMap dm;
        protected List<DataMap> listDataMap;

        public abstract byte GetVersion();
        public abstract List<DataMap> GetReadDataMaps(DeviceTreeNode ownerNode, bool main);
        public abstract List<DataMap> GetClearDataMaps();
        public abstract List<DataMap> GetDataMaps();
        public abstract bool Programm(DeviceTreeNode node);
        public abstract bool ReadConfig(DeviceTreeNode node);
        public abstract bool ReadConfig(DeviceTreeNode ksNode, DeviceTreeNode node);
        public abstract bool Clear(DeviceTreeNode node);

        /// <summary>Контейнеры данных, которые это устройство хранит об устройстве info своего сегмента.</summary>
        public abstract List<DataMap> GetDataMapsFor(DeviceCustomInfo info);

        /// <summary>Распаковка объекта ci из контейнера map (null - из последних подготовленных контейнеров).</summary>
        public abstract void MapToObj(BaseCustomInfo ci, DataMap map);
    }
}
