/*
 * Switches off the aggregated output of a relay group by setting type code 2. BaseRelayCommand
 * converts the code to a byte and places it in the command properties it passes to the dialog.
 */
using System.Collections.Generic;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;

namespace Engine.Commands.Managment.RelayGroup
{
    //ProAgrOff
    /// <summary>
    /// Команда Выключения агрегированного выхода
    /// </summary>
    public class AllRelaysOffCommand : BaseRelayCommand
    {
        public AllRelaysOffCommand()
        {
        }

        public AllRelaysOffCommand(string key)
            : base(key)
        {
        }

        
        public override string GetIconKey()
        {
            return "ALL-RELAYS-OFF";
        }

        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            managmentCommandType = 2;
            base.ProcessCommand(nodesGuid, parameters);
            // The result is OK even if the operator cancelled a dialog.
            result = new OkResult();
        }
    }
}
