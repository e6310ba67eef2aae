/*
 * Raises test event 1 by reusing the set-on-guard command as a forced guard-off, instead of going
 * through the address-management path.
 */
using System.Collections.Generic;
using Core;
using Core.Commands;
using Core.Common;
using Core.DeviceTypes;
using Core.Exceptions;
using Core.Managment;
using Core.tree;
using Core.Commands.Params;
using Engine.Commands.Managment;
using Engine.Commands.Managment.Partition;

namespace Engine.Commands.AddressManagment.Testing
{
    public class Event1 : BaseSetOnGuardCommand
    {
        #region ICommand Members

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            return "event1";
        }

        /// <summary>
        /// Коменда предустановки
        /// </summary> 
        /// <param name="parameters">Параметры запуска</param>
        /// <param name="nodes">Список уникальных идентификаторов</param>
        public override void  ProcessCommand(IEnumerable<PairGuids> nodesGuid,BaseParams parameters)
        {
            // Both fields are set before the base call so they are in place when it runs. The
            // nodes are first filtered by the partition pre-command check, and afterwards the
            // result is replaced with OkResult whatever the base stored.
            this.managmentCommandType = ManagmentCommandType.GuardOffForsed;
            this.partitionType = false;
            base.ProcessCommand(ManagmentPartitionUtils.PreCommandCheck(nodesGuid, true), parameters);
            this.result = new OkResult();
        }
        #endregion
    }
}
