/*
 * Program-level visualisation object whose base visualiser is identified by a fixed key.
 */
using System.Xml.Serialization;
using Core;
using Core.Visualizer;

namespace GarmeNex
{
	/// <summary>
	/// Объект программы 
	/// </summary> 
    [XmlRoot(Namespace = "GarmeNex")]
    class Visualiser : BaseVisualiser
    {
        public Visualiser()
		{
            this.Key = "garmenex";
		}
    }   
}
