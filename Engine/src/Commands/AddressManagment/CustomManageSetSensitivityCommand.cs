/*
 * Sets sensitivity by fixing the command type at 1; the parameter byte and the target node still
 * come from each subclass.
 */
using System.Windows.Forms;
using Core.tree;
using Core.Common;
using Core;
using Core.Managment;
using Core.Exceptions;
using Core.DeviceTypes;
using Localization;

namespace Engine.Commands.AddressManagment
{
    /// <summary>
    /// Установка чувствительности
    /// </summary>
    public abstract class CustomManageSetSensitivityCommand : CustomManageCommand
    {
        protected override byte GetCommandType()
        {
            return 1;
        }        
    }
}
