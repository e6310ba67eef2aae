/*
 * Synchronous fire and break reset for partition groups. It sets the ResetFireAndBreak type with
 * the group flag true and validates the selection without a break check before the inherited logic
 * runs.
 */
using System.Collections.Generic;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using Localization;
using Engine.Dialogs;


namespace Engine.Commands.Managment.PartitionGroup
{
    //ProCanselFire
    /// <summary>
    /// команда синхронного сброса тревоги для групп разделов
    /// </summary>
    public class ManagmentResetFireAndBreakCommand : BaseResetFireAndBreakCommand
    {
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            managmentCommandType = ManagmentCommandType.ResetFireAndBreak;
            partitionType = true;
            base.ProcessCommand(ManagmentCommandValidatorUtils.PreCommandCheck(nodesGuid, false), parameters);
            // The result is OK regardless of the outcome per node.
            result = new OkResult();
        }
    }
}
