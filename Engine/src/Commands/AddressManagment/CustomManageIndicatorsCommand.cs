/*
 * Sets a device's indicator state by sending command type 3 with a parameter byte derived from the
 * subclass's IndicationType, which also picks the operation icon.
 */
using System;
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
    /// Управление состоянием (включить реле/выключить) 
    /// </summary>
    public abstract class CustomManageIndicatorsCommand : CustomManageCommand
    {
        protected abstract IndicationType GetIndicationType();

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            // Any value outside the three listed cases gives a null icon key rather than an
            // exception.
            switch (GetIndicationType())
            {
                case IndicationType.Red:
                    return "red";

                case IndicationType.Green:
                    return "green";

                case IndicationType.None:
                    return "none";

                default:
                    break;
            }

            return null;
        }

        protected override byte GetCommandType()
        {
            return 3;
        }

        protected override byte GetPar()
        {
            // Wire bytes don't follow the enum's declaration order: None→0, Red→1, Green→2, while
            // the ordinals are Green 0, Red 1, None 2. An unlisted value throws
            // ApplicationException.
            switch (GetIndicationType())
            {
                case IndicationType.None:
                    return 0;

                case IndicationType.Red:
                    return 1;

                case IndicationType.Green:
                    return 2;

                default:
                    break;
            }

            throw new ApplicationException();
        }

        protected enum IndicationType
        {
            Green,
            Red,
            None
        }
    }
}
