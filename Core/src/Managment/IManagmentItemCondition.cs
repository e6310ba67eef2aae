/*
 * Display vocabulary for management items: an ordered condition enum, a bit-flag event enum, a
 * view selector, and two small interfaces, one reading a condition with its color and one getting
 * or setting the event flags. Every named member except ManagmentItemEvent.None carries a
 * localized description key from Strings.
 */
using System;
using System.Drawing;

using Core.Attributes;
using Core.tree;

namespace Core.Managment
{
    /// <summary>
    /// Состояние УО для отображения
    /// </summary>
    public enum ManagmentItemCondition
    {
        /// <summary>
        /// Members take implicit values 0 to 10 in source order, with Disable at 0 as the default,
        /// so inserting or reordering members changes their numeric values.
        /// </summary>
        [LocalizedDescription("MIC_Disable", typeof(Strings))]
        Disable,
        [LocalizedDescription("MIC_Online", typeof(Strings))]
        Online,
        [LocalizedDescription("MIC_OfflineNormal", typeof(Strings))]
        OfflineNormal,
        [LocalizedDescription("MIC_OfflineWarning", typeof(Strings))]
        OfflineWarning,
        [LocalizedDescription("MIC_Disrepairs", typeof(Strings))]
        Disrepairs,
        [LocalizedDescription("MIC_Delay", typeof(Strings))]
        Delay,
        [LocalizedDescription("MIC_Block", typeof(Strings))]
        Block,
        [LocalizedDescription("MIC_Activation", typeof(Strings))]
        Activation,
        [LocalizedDescription("MIC_FireAttenstion", typeof(Strings))]
        FireAttenstion,
        [LocalizedDescription("MIC_Warning", typeof(Strings))]
        Warning,
        [LocalizedDescription("MIC_Alarm", typeof(Strings))]
        Alarm
    }
    /// <summary>
    /// Событие УО для индикации на псевдоГПС и в мониторе узлов дерева
    /// </summary>
    [Flags]
    public enum ManagmentItemEvent
    {
        /// <summary>
        /// Each member below is a distinct power of two, so events combine with bitwise or; for
        /// example, WarningFire | Break gives 8 + 64 = 72, and HasFlag or a mask tests single bits.
        /// None, at 0, means no event.
        /// </summary>
        None = 0,
        [LocalizedDescription("MI_WarningGuard", typeof(Strings))]
        WarningGuard = 1,
        [LocalizedDescription("MI_WarningPanic", typeof(Strings))]
        WarningPanic = 2,
        [LocalizedDescription("MI_WarningCompulsion", typeof(Strings))]
        WarningCompulsion = 4,
        [LocalizedDescription("MI_WarningFire", typeof(Strings))]
        WarningFire = 8,
        [LocalizedDescription("MI_WarningFireAttension", typeof(Strings))]
        WarningFireAttension = 16,
        [LocalizedDescription("MI_WarningTechnological", typeof(Strings))]
        WarningTechnological = 32,
        [LocalizedDescription("MI_Break", typeof(Strings))]
        Break = 64,
        [LocalizedDescription("MI_DelaysGuardOn", typeof(Strings))]
        DelaysGuardOn = 128,
        [LocalizedDescription("MI_DelaysDelay", typeof(Strings))]
        DelaysDelay = 256,
        [LocalizedDescription("MI_DelaysReGuard", typeof(Strings))]
        DelaysReGuard = 512,
        [LocalizedDescription("MI_DisrepairsDisrepair", typeof(Strings))]
        DisrepairsDisrepair = 1024,
        [LocalizedDescription("MI_DisrepairsBreaking", typeof(Strings))]
        DisrepairsBreaking = 2048,
        [LocalizedDescription("MI_DisrepairsRound", typeof(Strings))]
        DisrepairsRound = 4096,
        [LocalizedDescription("MI_Activation", typeof(Strings))]
        Activation = 8192,
        [LocalizedDescription("MI_Block", typeof(Strings))]
        Block = 16384,
        [LocalizedDescription("MI_ExtiguisherZoneFire", typeof(Strings))]
        ExtiguisherZoneFire = 32768,
        [LocalizedDescription("MI_Changed", typeof(Strings))]
        Changed = 65536,
        [LocalizedDescription("MI_Lock", typeof(Strings))]
        Lock = 131072,
        [LocalizedDescription("MI_UnLock", typeof(Strings))]
        UnLock = 262144,
        [LocalizedDescription("MI_ResetEvent", typeof(Strings))]
        ResetEvent = 524288,
        /// <summary>
        /// Highest flag, at bit 20; the next free bit is 2097152, and the int backing type leaves
        /// room up to bit 30 before the sign bit.
        /// </summary>
        [LocalizedDescription("MI_TM_LON_EXIOUT_COLLATE_LOOP_INIT", typeof(Strings))]
        TM_LON_EXIOUT_COLLATE_LOOP_INIT = 1048576
    };

    /// <summary>
    /// Определяет, какое поле модели используется для отображения УО
    /// </summary>
    public enum ManagmentView
    {
        /// <summary>
        /// View values start at 1, so a default 0 ManagmentView matches no named member.
        /// </summary>
        [LocalizedDescription("ManagmentViewNumber", typeof(Strings))]
        Numbers = 1,
        [LocalizedDescription("ManagmentViewDescription", typeof(Strings))]
        Descriptions = 2,
        [LocalizedDescription("ManagmentViewFull", typeof(Strings))]
        Full = 3,
        [LocalizedDescription("ManagmentViewStandart2", typeof(Strings))]
        Standart2 = 4,
        [LocalizedDescription("ManagmentViewTimetable", typeof(Strings))]
        VIEW_TIMETABLE = 5
    }

    /// <summary>
    /// Pairs an item's ManagmentItemCondition with a Color for that item.
    /// </summary>
    public interface IManagmentItemCondition
    {
        ManagmentItemCondition GetManagmentItemCondition();
        Color GetItemColor();
    }

    /// <summary>
    /// Getter and setter for an item's ManagmentItemEvent flag set; the setter takes a whole
    /// combined value rather than a single flag.
    /// </summary>
    public interface IManagmentItemEvent
    {
        ManagmentItemEvent GetManagmentItemEvent();
        void SetManagmentItemEvent(ManagmentItemEvent itemEvent);
    }    
}
