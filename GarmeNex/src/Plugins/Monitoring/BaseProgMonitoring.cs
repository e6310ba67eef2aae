using System.Collections.Generic;
using Core;
using Core.Programmers;
using Core.tree;

namespace GarmeNex.Plugins.Monitoring
{
    /// <summary>
    /// Общая часть программаторов объектовых станций мониторинга: узел станции, подготовленные
    /// контейнеры, запись и чтение. Раскладка таблиц у каждой версии станции своя, поэтому класс
    /// абстрактный: станции с незнакомой прошивкой программатор не выдается.
    /// </summary>
    public abstract class BaseProgMonitoring : BaseProgrammer
    {
        /// <summary>
        /// Узел станции, с которой работает программатор
        /// </summary>
        protected DeviceTreeNode node;

        protected BaseProgMonitoring()
        {
            listDataMap = new List<DataMap>();
        }

        /// <summary>
        /// Упаковка станции в контейнер
        /// </summary>
        public abstract DataMap ObjToMap(DeviceCustomInfo ci);

        public override bool Programm(DeviceTreeNode currentNode)
        {
            // Only nodes whose info is a Strelets_monitoring.BaseCommunicator are accepted. On
            // rejection, node keeps its previous value.
            if (currentNode == null || !(currentNode.Info is Strelets_monitoring.BaseCommunicator))
                return false;
            node = currentNode;
            return true;
        }

        public override bool ReadConfig(DeviceTreeNode currentNode)
        {
            // The node is replaced even though false is returned.
            node = currentNode;
            // таблица станции читается за один проход
            return false;
        }

        public override bool ReadConfig(DeviceTreeNode ksNode, DeviceTreeNode currentNode)
        {
            // ksNode is ignored, and reading uses only the station node.
            return ReadConfig(currentNode);
        }

        /// <summary>
        /// Станция не хранит данных о других приборах сегмента
        /// </summary>
        public override List<DataMap> GetDataMapsFor(DeviceCustomInfo info)
        {
            // Returns a new empty list on every call, so callers may modify it.
            return new List<DataMap>();
        }
    }
}
