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
        Warning
    }
    /// <summary>
    /// Событие УО для индикации на псевдоГПС и в мониторе узлов дерева
    /// </summary>
    [Flags]
    public enum ManagmentItemEvent
    {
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
        ExtiguisherZoneFire = 32768
    };

    /// <summary>
    /// Определяет, какое поле модели используется для отображения УО
    /// </summary>
    public enum ManagmentView
    {
        [LocalizedDescription("ManagmentViewNumber", typeof(Strings))]
        Numbers = 1,
        [LocalizedDescription("ManagmentViewDescription", typeof(Strings))]
        Descriptions = 2
    }

    public interface IManagmentItemCondition
    {
        ManagmentItemCondition GetManagmentItemCondition();
        Color GetItemColor();
    }

    public interface IManagmentItemEvent
    {
        ManagmentItemEvent GetManagmentItemEvent();
        void SetManagmentItemEvent(ManagmentItemEvent itemEvent);
    }    
}
