using System.Xml.Serialization;
using Core.Visualizer;

namespace GarmeNex.Partition
{
    [XmlRoot(Namespace = "GarmeNex.Partition")]
    public class Visualiser : BaseVisualiser
    {
        /// <summary>
        /// The visualiser is identified by this string, so any change must be matched wherever the
        /// string is used.
        /// </summary>
        public Visualiser() { Key = "Telvenia4Partition"; }
    }
}
