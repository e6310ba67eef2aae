/*
 * A concrete system type with its own localized description and icon; it reports itself as not
 * multi-segment.
 */
using System;
using System.Xml.Serialization;
using Localization;
using Localization.Attributes;
using Core.Attributes;
using System.Drawing;
using Core.tree;



namespace Core.DeviceTypes
{
    [Serializable]
    public class NetworkController : System
    {
        public static string TypeDescription()
        {
            return LocString.KeyToString("NetworkControllerID109");
        }
        public static Image Icon()
        {
            return ImageRes.NetController;
        }
        /// <summary>
        /// Returning false makes IsMultiSegmentSystem false for this system.
        /// </summary>
        protected override bool GetSegmentsSystemType()
        {
            return false;
        }
    }
}
