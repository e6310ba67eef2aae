/*
 * Synchronous set-on-guard for partition groups: it sets the SetOnGuard type with the group flag
 * and asks the validator to run the break check first. It then runs the inherited logic.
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
    //ProOn
    /// <summary>
    /// команда синхронной постановки на охрану для групп разделов
    /// </summary>
    public class ManagmentSetOnGuardCommand : BaseSetOnGuardCommand
    {
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            managmentCommandType = ManagmentCommandType.SetOnGuard;
            partitionType = true;
            base.ProcessCommand(ManagmentCommandValidatorUtils.PreCommandCheck(nodesGuid, true), parameters);
            // The result is OK regardless of the outcome per node.
            result = new OkResult();
        }
    }
}
