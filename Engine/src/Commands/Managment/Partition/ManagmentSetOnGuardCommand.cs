/*
 * Synchronous set-on-guard for single partitions. This is the partition command that runs the
 * break check, which may ask the operator about nodes in break, instead of the programmed check.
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
    /// команда синхронной постановки на охрану для разделов 8re pro
    /// </summary>
    public class ManagmentSetOnGuardCommand : BaseSetOnGuardCommand
    {
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            managmentCommandType = ManagmentCommandType.SetOnGuard;
            partitionType = false;
            base.ProcessCommand(ManagmentPartitionUtils.PreCommandCheck(nodesGuid, true), parameters);
            // The result is OK even when the operator cancelled some nodes.
            result = new OkResult();
        }
    }
}
