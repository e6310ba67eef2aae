using System.Collections.Generic;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using Localization;
using Engine.Dialogs;


namespace Engine.Commands.Managment.GlobalPartitionGroup
{
    //ProReguard
    /// <summary>
    /// команда асинхронной постановки на охрану с обходом ШС для глобальных групп разделов 8re pro
    /// </summary>
    public class ManagmentReGuardCommand : BaseManagmentCommand
    {
        public override string GetIconKey()
        {
            return "RE_ON_GUARD";
        }

        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // The base ProcessCommand reads both fields, so they are assigned before it is called.
            managmentCommandType = ManagmentCommandType.ReGuard;
            partitionType = true;
            base.ProcessCommand(ManagmentCommandValidatorUtils.PreCommandCheck(nodesGuid, false), parameters);
            // Assigned after the base call returns, whether or not anything was sent or the dialog
            // was cancelled.
            result = new OkResult();
        }
    }
}
