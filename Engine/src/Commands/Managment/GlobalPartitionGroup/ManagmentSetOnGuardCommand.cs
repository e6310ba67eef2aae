/*
 * Asynchronous set-on-guard for global partition groups. Unlike the other global group commands,
 * it asks the validator to run the break check (true) before the inherited logic sends the
 * command.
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
    //ProOn
    /// <summary>
    /// команда асинхронной постановки на охрану для глобальных групп разделов 8re pro
    /// </summary>
    public class ManagmentSetOnGuardCommand : BaseManagmentCommand
    {
        public override string GetIconKey()
        {
            return "BSHES_8_OPA";
        }

        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            managmentCommandType = ManagmentCommandType.SetOnGuard;
            partitionType = true;
            base.ProcessCommand(ManagmentCommandValidatorUtils.PreCommandCheck(nodesGuid, true), parameters);
            // The result is OK regardless of what the validator filtered out.
            result = new OkResult();
        }
    }
}
