/*
 * Base for LON signal devices that supplies a localized type description and the
 * network-controller icon.
 */
using System;
using System.Drawing;
using Localization;
namespace Core.DeviceTypes
{
    [Serializable]
    public abstract class LonSignal:LonDevice
    {
        public static string TypeDescription()
        {
            return LocString.KeyToString("LonDeviceManagerID111");
        }
        public static Image Icon()
        {
            return ImageRes.NetController;
        }
    }
}
