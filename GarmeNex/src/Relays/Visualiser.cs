/*
 * Relay visualiser whose Key is Telvenia4Relay, serialized in the GarmeNex.Relays XML namespace.
 */
using System.Xml.Serialization;
using Core.Visualizer;

namespace GarmeNex.Relays
{
    [XmlRoot(Namespace = "GarmeNex.Relays")]
    public class Visualiser : BaseVisualiser
    {
        public Visualiser() { Key = "Telvenia4Relay"; }
    }
}
