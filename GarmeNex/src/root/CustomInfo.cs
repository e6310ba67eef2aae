/*
 * Device info for the tree root; its private constructor sets the adapter type to none and the
 * address type to root.
 */
using System;
using System.Xml.Serialization;
using Core;
using Core.DeviceTypes;
using Core.Common;
using Core.Programmers;
using Core.tree;

namespace GarmeNex.root
{
    [Serializable]
    [XmlRoot(Namespace = "GarmeNex.root")]
    public class CustomInfo : DeviceCustomInfo
    {
        private CustomInfo()
        {
            adapterType = "none";
            addresType = "root";
        }
    }
}
