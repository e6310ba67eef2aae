/*
 * Synchronous guard-on with line bypass for single partitions. It sets the ReGuard type with the
 * partition flag false and filters the nodes with the programmed check, not the break check,
 * before the inherited logic runs.
 */
using Core.Commands;
using Core.Commands.Params;
using Core.tree;
using Localization;
using Engine.Dialogs;
using System.Windows.Forms;
using Core;
using System.Collections.Generic;
using Core.Common;

namespace Engine.Commands.Managment.Partition
{
    /// <summary>
    /// команда синхронного взятия под охрану с обходом ШС для разделов 8re pro
    /// </summary>
    public class ManagmentReGuardCommand : BaseReGuardCommand
    {
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            managmentCommandType = ManagmentCommandType.ReGuard;
            partitionType = false;
            base.ProcessCommand(ManagmentPartitionUtils.PreCommandCheck(nodesGuid, false), parameters);
            // The result is OK regardless of how many nodes were dropped.
            result = new OkResult();
        }
    }
}
