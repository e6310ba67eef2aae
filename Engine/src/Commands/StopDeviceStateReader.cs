/*
 * Stops device state reading for the selected nodes. Only Monitoring and Programmer applications
 * handle the nodes here: for each node found in the data controller that the event startup manager
 * reports as started, it calls Stop. Any other application type forwards the same nodes and
 * parameters to the programmer's command executor under a fixed command Guid.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using DataManager;

namespace Engine.Commands
{
  public class StopDeviceStateReader : BaseProgrammCommand
  {
    public override string GetIconKey()
    {
      return "27";
    }

    public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
    {
      if (ApplicationManager.Instance.ApplicationType == ApplicationType.Monitoring ||
        ApplicationManager.Instance.ApplicationType == ApplicationType.Programmer)
      {
        foreach (PairGuids tmp in nodesGuid)
        {
          SingleProcessCommand(tmp.NodeGuid, parameters);
        }
      }
      else
      {
        // The fixed Guid selects which command the programmer's executor runs.
        ApplicationManager.Instance.GetProgrammer().CommandExecutor.ExecuteCommand(new Guid("5FD22C1B-6EA5-4386-BA18-C7BD865A8526"), nodesGuid, parameters);
      }
    }

    /// <summary>
    /// Unknown nodes and nodes that are not started are skipped, yet result is still set to
    /// OkResult.
    /// </summary>
    private void SingleProcessCommand(Guid nodeGuid, BaseParams parameters)
    {
      var startupManager = ApplicationManager.Instance.GetEventStartupManager();
      var node = dc.GetNode(this, nodeGuid);
      if (node != null)
      {
        if (startupManager.IsStarted(node.Guid))
        {
          startupManager.Stop(node.Guid);
        }
      }
      result = new OkResult();
    }
  }
}
