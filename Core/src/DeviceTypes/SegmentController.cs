using System;
using System.Drawing;
using System.ComponentModel;
using Core.Attributes;
using Core.tree;
using Localization.Attributes;
using Localization;
namespace Core.DeviceTypes
{
    /// <summary>
    /// Abstract segment controller. Unlike LonDevice, it stores the control frequencies that are
    /// assigned to it, and these properties are hidden from the grid. A change to the segment
    /// control frequency also resets the programmed state through DropProgrammedForKSG. GetCRC
    /// reads the configuration CRC from CheckerCRC.
    /// </summary>
    [Serializable]
    public abstract class SegmentController:LonDevice
    {
        /// <summary>Заголовок подменю "Добавить" для контроллеров сегмента.</summary>
        public static string GetSubMenuText()
        {
            return LocString.KeyToString("ADD_MENU_SEGMENT_CONTROLLERS");
        }

        [Browsable(false)]
        [PropertyOrder(130)]
        [DisplayNameLoc("BaseStreletcInfoID855")]
        [CategoryLoc("BaseRelayID87")]
        [TypeConverter(typeof(ControlFreqTypeConverterSegment))]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        public override byte ControlFreq
        {
            get { return control_freq; }
            set
            {
                // Stores the value that was given, unlike the LonDevice setter, which always
                // recalculates from type and subtype.
                DropProgrammed(control_freq, value);
                control_freq = value;
            }
        }
        [Browsable(false)]
        [PropertyOrder(140)]
        [DisplayNameLoc("LonDeviceID854")]
        [CategoryLoc("BaseRelayID87")]
        [TypeConverter(typeof(ControlFreqTypeConverterSegmentController))]
        public override byte SegmentControlFreq
        {
            get { return segment_control_freq; }
            set
            {
                // DropProgrammedForKSG runs only when DropProgrammed reports a change; the new
                // value is stored either way.
                if (DropProgrammed(segment_control_freq, value))
                {
                    DropProgrammedForKSG();
                }
                segment_control_freq = value;
            }
        }

        /// <summary>CRC конфигурации, записанной в контроллер (-1 - неизвестна).</summary>
        public virtual int GetCRC()
        {
            // Gives -1 when no CheckerCRC is attached.
            return CheckerCRC != null ? CheckerCRC.GetMainCrc() : -1;
        }

        public static string TypeDescription()
        {
            return LocString.KeyToString("SegmentControllerID110");
        }
        public static Image Icon()
        {
            return ImageRes.NetController;
        }
    }
}
