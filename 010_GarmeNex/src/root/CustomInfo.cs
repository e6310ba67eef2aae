using System;
using System.Xml.Serialization;
using Core;
using Core.ConfigFiles;
using Core.DeviceTypes;
using Core.Common;
using Core.Program;
using Core.Program.Telvenia;
using Core.Programmers;
using Core.Tracker;
using Core.Tracker.Args;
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
