/*
 * Synchronous guard-off for partition groups: it sets the GuardOff type with the group flag and
 * filters the selection through ManagmentCommandValidatorUtils without a break check. It then runs
 * the inherited logic.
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
    //ProGuardOff
    /// <summary>
    /// команда синхронного снятия с охраны для групп разделов
    /// </summary>
    public class ManagmentGuardOffCommand : BaseGuardOffCommand
    {
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            managmentCommandType = ManagmentCommandType.GuardOff;
            partitionType = true;
            base.ProcessCommand(ManagmentCommandValidatorUtils.PreCommandCheck(nodesGuid, false), parameters);
            // The result is OK regardless of the outcome per node.
            result = new OkResult();
        }
    }
}
