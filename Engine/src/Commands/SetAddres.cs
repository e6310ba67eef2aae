/*
 * Moves each selected device to a new address. It gets the address from ShortReinitialize,
 * switches the device's domain and address through the adapter, re-registers its NID with the data
 * controller, then resets the device at the new address. A null address or a failed adapter step
 * stops that node without a reset.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using Engine.Utils;
using Localization;
using LocString = Localization.LocString;

namespace Engine.Commands
{
  public class SetAddres : BaseProgrammCommand
  {
    public override String GetIconKey()
    {
      return "26";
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
      CommandCheckResult pcResult = PreCommandCheck(nodeGuid);
      if (!pcResult.IsOk)
        return;
      newDeviceAddres = ShortReinitialize(CurrNode);
      if (newDeviceAddres == null)
        return;
      if (!UpdateDomain(newDeviceAddres, currInfo.Addres, CurrNode))
        return;
      log.Debug("Команда сброса!");
      if (!Adapter.Reset(newDeviceAddres))
      {
        Core.MessageBox.Show("KeyAtTheSetDeviceAddress" + currNode.Text,
                        "KeyEngineerOfStreletc", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Returns true at once for a null address. The domain change must succeed before the address
    /// change, and either failure is logged and returns false. Only after both succeed is the old
    /// NID unregistered (when set), the current address given the new NID, and the node registered
    /// under it. The UpdateAddress flag is true when the node is ksNode.
    /// </summary>
    private bool UpdateDomain(IAddres newAddres, IAddres currAddres, Core.tree.CustomTreeNode node)
    {
      if (newAddres == null)
        return true;
      if (!Adapter.UpdateDomain(newAddres, currAddres))
      {
        log.Error("Устройство не поменяло домен " + node.Text);
        return false;
      }
      if (!Adapter.UpdateAddress(newAddres, node.Guid == ksNode.Guid))
      {
        log.Error("Устройство не поменяло адрес " + node.Text);
        return false;
      }
      if (currInfo.Addres.GetNID() != null)
        dc.DeleteNid(this, Arrays.ArrayToString(currInfo.Addres.GetNID()));
      currAddres.SetNID(newAddres.GetNID());
      dc.SetNid(this, Arrays.ArrayToString(newAddres.GetNID()), CurrNode);
      return true;
    }
  }
}
