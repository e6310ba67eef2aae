/*
 * A BaseVisualiser whose only addition is setting Key to "monitoring" when constructed.
 */
using System.Xml.Serialization;
using Core;
using Core.tree;
using Core.Visualizer;
using Engine;

namespace GarmeNex.Plugins.Monitoring.Strelets_monitoring
{
    [XmlRoot(Namespace = @"Monitoring.Strelets_monitoring.Bshes")]
    public class Visualiser : BaseVisualiser
    {
        public Visualiser()
        {
            Key = "monitoring";
        }
    }
}
