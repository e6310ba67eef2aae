using System.Xml.Serialization;
using Core.Visualizer;

namespace GarmeNex.segment
{
    /// <summary>
    /// Serialized in the GarmeNex.segment XML namespace, with Key "segment".
    /// </summary>
    [XmlRoot(Namespace = "GarmeNex.segment")]
    public class Visualiser : BaseVisualiser
    {
        public Visualiser() { Key = "segment"; }
    }
}
