using System.Xml.Serialization;
using Core.Programmers;
using GarmeNex.TableParams;

namespace GarmeNex.Partition
{
    /// <summary>
    /// Упаковка раздела в строку таблицы разделов
    /// </summary>
    [XmlRoot(Namespace = "GarmeNex.Partition")]
    public class Prog_ver1
    {
        public DataMap ObjToMap(TablePartitions_ver1 table, Info info)
        {
            // Values are copied as they are. The Info setters already limit the four delay fields
            // to 0..15, so they fit their row fields.
            var row = (RowPartition_ver1)table.CreateRow();
            row.OffDelay = info.OffDelay;
            row.OnDelay = info.OnDelay;
            row.AutoReset = info.AutoReset;
            row.AutoOn = info.AutoOn;
            row.AutomaticCheck = info.AutomaticCheck;
            return row;
        }
    }
}
