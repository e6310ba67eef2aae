/*
 * Base for LON manager devices that supplies their localized type description and the
 * network-controller icon.
 */
using System;
using System.Drawing;
using Localization;
namespace Core.DeviceTypes
{
    [Serializable]
    public abstract class LonDeviceManager:LonDevice
    {
        public static string TypeDescription()
        {
            return LocString.KeyToString("LonDeviceManagerID110");
        }
        public static Image Icon()
        {
            return ImageRes.NetController;
        }
    }
}
