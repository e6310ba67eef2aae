/*
 * Converts a BaseCommunicator's control settings to and from one TableParams__ver1 table, and
 * reports version 0. ObjToMap and MapToObj copy ControlFreq and three control flags in each
 * direction. GetReadDataMaps, GetDataMaps and Clear each clear and refill the base listDataMap,
 * and each returns that same list instance. GetClearDataMaps returns the list as last filled, so
 * it holds a fresh default table only after Clear has returned true.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Core;
using Core.Programmers;
using Core.tree;
using GarmeNex.Plugins.Monitoring.Strelets_monitoring.TableParams;

namespace GarmeNex.Plugins.Monitoring.Strelets_monitoring
{
    [XmlRoot(Namespace = @"Monitoring.Strelets_monitoring")]
    public class Prog__ver1 : BaseProgMonitoring
    {
        public static string Version = @"Объектовая станция_version0";

        private TableParams__ver1 mainTable;

        public override byte GetVersion()
        {
            return 0x00;
        }

        /// <summary>
        /// A read of the main area gets one fresh default table to fill; any other read gets the
        /// cleared, empty list.
        /// </summary>
        public override List<DataMap> GetReadDataMaps(DeviceTreeNode ownerNode, bool main)
        {
            listDataMap.Clear();
            if (main)
            {
                mainTable = new TableParams__ver1();
                listDataMap.Add(mainTable);
                return listDataMap;
            }
            return listDataMap;
        }

        public override List<DataMap> GetDataMaps()
        {
            listDataMap.Clear();
            // With no current node there is nothing to convert, so the list stays empty.
            if (node == null)
            {
                return listDataMap;
            }
            listDataMap.Add(ObjToMap(node.GetDeviceInfo()));
            return listDataMap;
        }

        /// <summary>
        /// Each call builds a new table and keeps it in mainTable. Input that is not a
        /// BaseCommunicator yields the table's defaults. ControlFreq passes through the table's
        /// setter, so 7, for example, becomes 15.
        /// </summary>
        public override DataMap ObjToMap(DeviceCustomInfo ci)
        {
            var info = ci as BaseCommunicator;
            mainTable = new TableParams__ver1();
            if (info == null)
            {
                return mainTable;
            }
            
            mainTable.ControlFreq = info.ControlFreq;
            mainTable.ControlDV = info.Control_DV;
            mainTable.Control_OP = info.Control_OP;
            mainTable.Control_RP = info.Control_RP;

            return mainTable;
        }

        public override void MapToObj(BaseCustomInfo ci, DataMap map)
        {
            // Returns without changes unless both the object and the map have the expected types.
            var info = ci as BaseCommunicator;
            mainTable = map as TableParams__ver1;
            if (info == null || mainTable == null)
            {
                return;
            }

            info.ControlFreq = mainTable.ControlFreq;
            info.Control_DV = mainTable.ControlDV;
            info.Control_OP = mainTable.Control_OP;
            info.Control_RP = mainTable.Control_RP;
        }

        public override bool Clear(DeviceTreeNode currentNode)
        {
            if (!(currentNode.Info is Info))
            {
                return false;
            }

            listDataMap.Clear();
            mainTable = new TableParams__ver1();
            listDataMap.Add(mainTable);
            return true;
        }

        public override List<DataMap> GetClearDataMaps()
        {
            return listDataMap;
        }
    }
}
