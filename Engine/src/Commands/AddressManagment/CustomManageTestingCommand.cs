/*
 * Starts a device test by sending type 2 with parameter 0, so a subclass only chooses the target
 * node and the constructor key.
 */
using Core.tree;
using Core.Common;
using Core;
using Core.Commands;
using Core.Managment;
using Core.Exceptions;
using Core.DeviceTypes;
using Localization;


namespace Engine.Commands.AddressManagment
{
    /// <summary>
    /// Тестирование
    /// </summary>
    public abstract class CustomManageTestingCommand : CustomManageCommand
    {
        protected CustomManageTestingCommand()
        {
        }

        protected CustomManageTestingCommand(string key)
            : base(key)
        {
        }

        protected override byte GetCommandType()
        {
            return 2;
        }

        protected override byte GetPar()
        {
            return 0;
        }
    }
}
