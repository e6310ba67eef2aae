/*
 * Switches on a single relay with type code 1. The base relay command sends it to the segment
 * controller of each selected node through the management dialog.
 */
using System.Collections.Generic;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;

namespace Engine.Commands.Managment.RelayGroup
{
    //ProAgrOn
    /// <summary>
    /// Команда Включения реле
    /// </summary>
    public class RelayOnCommand : BaseRelayCommand
    {
        public RelayOnCommand()
        {
        }

        public RelayOnCommand(string key)
            : base(key)
        {
        }

        public override string GetIconKey()
        {
            return "BSHES_8_OPA";
        }

        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            managmentCommandType = 1;
            base.ProcessCommand(nodesGuid, parameters);
            // The result is OK even if a dialog was cancelled.
            result = new OkResult();
        }
    }
}
