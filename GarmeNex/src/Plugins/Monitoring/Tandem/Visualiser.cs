using System.Xml.Serialization;
using Core.Visualizer;

namespace GarmeNex.Plugins.Monitoring.Tandem
{
    [XmlRoot(Namespace = @"Monitoring.Tandem")]
    public class Visualiser : BaseVisualiser
    {
        public Visualiser()
        {
            // Shares the common "monitoring" visual key instead of one specific to this device.
            Key = "monitoring";
        }
    }
}
