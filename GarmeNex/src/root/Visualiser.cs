/*
 * Visualiser for the root node, with root as its key.
 */
using System.Xml.Serialization;
using Core.Visualizer;

namespace GarmeNex.root
{
    [XmlRoot(Namespace = "GarmeNex.root")]
    internal class Visualiser : BaseVisualiser
    {
        public Visualiser() { Key = "root"; }
    }
}
