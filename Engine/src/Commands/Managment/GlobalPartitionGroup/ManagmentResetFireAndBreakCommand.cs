/*
 * Asynchronous fire and break reset for global partition groups: it sets the ResetFireAndBreak
 * type with the group flag and filters the selection without a break check. It then hands the
 * result to the inherited logic and reports OK.
 */
using System.Collections.Generic;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using Localization;
using Engine.Dialogs;


namespace Engine.Commands.Managment.GlobalPartitionGroup
{
    //ProCanselFire
    /// <summary>
    /// команда асинхронного сброса тревоги для глобальных групп разделов 8re pro
    /// </summary>
    public class ManagmentResetFireAndBreakCommand : BaseManagmentCommand
    {
        public override string GetIconKey()
        {
            return "BSHES_8_OPA_CANCEL";
        }

        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            managmentCommandType = ManagmentCommandType.ResetFireAndBreak;
            partitionType = true;
            base.ProcessCommand(ManagmentCommandValidatorUtils.PreCommandCheck(nodesGuid, false), parameters);
            // The result is OK regardless of how many nodes were filtered out or failed.
            result = new OkResult();
        }
    }
}
