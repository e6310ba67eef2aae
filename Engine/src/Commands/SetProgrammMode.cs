/*
 * Sends command code 11 with an empty payload to each selected device that passes the pre-check,
 * then sets result to OkResult without checking what SetCommand returned.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using Localization;

namespace Engine.Commands
{
  public class SetProgrammMode : BaseProgrammCommand
  {
    public override String GetIconKey()
    {
      return "25";
    }

    public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
    {
      foreach (PairGuids tmp in nodesGuid)
      {
        SingleProcessCommand(tmp.NodeGuid, parameters);
      }
    }

    public void SingleProcessCommand(Guid nodeGuid, BaseParams parameters)
    {
      CommandCheckResult pcResult = PreCommandCheckWithInitialize(nodeGuid, false);
      if (!pcResult.IsOk)
        return;
      Adapter.SetCommand(CurrentAddres, 11, new byte[] { }, 0);
      result = new OkResult();
    }
  }
}
