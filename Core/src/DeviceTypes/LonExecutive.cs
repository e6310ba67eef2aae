/*
 * Base for LON executive devices, giving their localized type description and the
 * network-controller icon.
 */
using System.Drawing;
using Localization;
namespace Core.DeviceTypes
{
    public abstract class LonExecutive:LonDevice
    {
        public static string TypeDescription()
        {
            return LocString.KeyToString("LonExecutiveID110");
        }
        public static Image Icon()
        {
            return ImageRes.NetController;
        }
    }
}
