/*
 * Synchronous guard-on with line bypass for partition groups. It sets the ReGuard type with the
 * group flag true and filters the selection without a break check before the inherited logic sends
 * it.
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
    //ProReguard
    /// <summary>
    /// команда синхронного взятия под охрану с обходом ШС для групп разделов
    /// </summary>
    public class ManagmentReGuardCommand : BaseReGuardCommand
    {
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            managmentCommandType = ManagmentCommandType.ReGuard;
            partitionType = true;
            base.ProcessCommand(ManagmentCommandValidatorUtils.PreCommandCheck(nodesGuid, false), parameters);
            // The result is OK regardless of the outcome per node.
            result = new OkResult();
        }
    }
}
