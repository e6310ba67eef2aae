using System.Xml.Serialization;
using Core.tree;

namespace GarmeNex.Plugins.Monitoring.Tandem
{
    /// <summary>
    /// Программатор станции «Тандем-Мониторинг»: таблица параметров та же, что у «Стрелец-Мониторинг»
    /// </summary>
    [XmlRoot(Namespace = @"Monitoring.Tandem")]
    public class Prog__ver1 : Strelets_monitoring.Prog__ver1
    {
        /// <summary>
        /// new hides the base Version, so the string you get depends on which class name it is read
        /// through.
        /// </summary>
        public new static string Version = @"ОС Тандем-Мониторинг_version0";

        /// <summary>
        /// Unlike the base Clear, this does not replace the base's private mainTable, so that field
        /// keeps its previous table.
        /// </summary>
        public override bool Clear(DeviceTreeNode currentNode)
        {
            if (!(currentNode.Info is Info))
            {
                return false;
            }
            listDataMap.Clear();
            listDataMap.Add(new Strelets_monitoring.TableParams.TableParams__ver1());
            return true;
        }
    }
}
