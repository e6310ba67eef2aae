/*
 * Visualisation object for trails, identified to the base visualiser by a fixed key.
 */
using System.Xml.Serialization;
using Core;
using Core.Visualizer;

namespace GarmeNex.Trail
{
	/// <summary>
	/// Объект визуализации 
	/// </summary> 
    [XmlRoot(Namespace = "GarmeNex.Trail")]
    public class Visualiser : BaseVisualiser
    {
        public Visualiser()
		{
            this.Key = "Telvenia4Trail";
		}
    }   
}
