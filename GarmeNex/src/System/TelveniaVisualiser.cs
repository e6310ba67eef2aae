/*
 * Two visualisers registered under the same "system" key; only the second declares an XML
 * namespace.
 */
namespace GarmeNex.system
{
	using Core.Visualizer;
	using System.Xml.Serialization;

	public class TelveniaVisualiser : BaseVisualiser
	{
		public TelveniaVisualiser() : base()
		{
			Key = "system";
		}
	}

	[XmlRoot(Namespace = "GarmeNex.system")]
	class Visualiser : BaseVisualiser
	{
		public Visualiser() : base()
		{
			Key = "system";
		}
	}
}
