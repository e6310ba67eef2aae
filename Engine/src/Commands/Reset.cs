/*
 * Sends a reset to each selected device through the programming adapter, using only the NodeGuid
 * of each pair. A node that fails the pre-check is skipped silently. On success the result becomes
 * OkResult; when the device does not answer, a localized error box names the node and the result
 * is left unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using Localization;
using LocString = Localization.LocString;

namespace Engine.Commands
{
  public class Reset : BaseProgrammCommand
  {
    public override String GetIconKey()
    {
      return "21";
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
      // The pre-check sets up CurrentAddres and currNode, which the following lines use.
      CommandCheckResult pcResult = PreCommandCheckWithInitialize(nodeGuid, false);
      if (!pcResult.IsOk)
        return;
      if (Adapter.Reset(CurrentAddres))
      {
        result = new OkResult();
      }
      else
      {
        System.Windows.Forms.MessageBox.Show(String.Format(LocString.KeyToString("KeyThereIsNoResponseFromDevice"), currNode.Text),
                        LocString.KeyToString("KeyEngineerOfStreletc"), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Returns false, so the command asks for no invalidation afterwards.
    /// </summary>
    public override bool NeedInvalidate()
    {
      return false;
    }
  }
}
