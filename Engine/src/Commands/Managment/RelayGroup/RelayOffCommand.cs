/*
 * Switches off a single relay with type code 0. The base relay command sends it to the segment
 * controller of each selected node through the management dialog.
 */
using System.Collections.Generic;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;

namespace Engine.Commands.Managment.RelayGroup
{
    //ProAgrOff
    /// <summary>
    /// Команда Выключения реле
    /// </summary>
    public class RelayOffCommand : BaseRelayCommand
    {   
        public RelayOffCommand()
        {
        }

        public RelayOffCommand(string key)
            : base(key)
        {
        }

        public override string GetIconKey()
        {
            return "BSHES_8_GROUP_CANCEL";
        }

        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            managmentCommandType = 0;
            base.ProcessCommand(nodesGuid, parameters);
            // The result is OK even if a dialog was cancelled.
            result = new OkResult();
        }
    }
}
