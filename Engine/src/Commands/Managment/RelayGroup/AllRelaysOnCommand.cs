/*
 * Switches on the aggregated output of a relay group with type code 3. The base relay command
 * sends the code through the management dialog for each segment controller.
 */
using System.Collections.Generic;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;

namespace Engine.Commands.Managment.RelayGroup
{
    //ProAgrOn
    /// <summary>
    /// Команда Включения агрегированного выхода
    /// </summary>
    public class AllRelaysOnCommand : BaseRelayCommand
    {
        public AllRelaysOnCommand()
        {
        }

        public AllRelaysOnCommand(string key)
            : base(key)
        {
        }

        public override string GetIconKey()
        {
            return "ALL-RELAYS-ON";
        }

        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            managmentCommandType = 3;
            base.ProcessCommand(nodesGuid, parameters);
            // The result is OK even if the operator cancelled a dialog.
            result = new OkResult();
        }
    }
}
