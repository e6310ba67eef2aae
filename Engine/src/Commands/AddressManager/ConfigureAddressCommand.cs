/*
 * Reconfigures the domain, segment and node address of each selected device, one node at a time.
 * For each node it runs PreCommandCheck, shows ConfigureAddressForm filled with the current
 * address, and builds a LonAddress from the values the user enters. It then sends the new domain
 * and address through the adapter, moves the NID registration in the data controller to the new
 * address, and finally resets the device. Cancelling the dialog or a failed check skips that node.
 * A failed update also skips the reset.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Core;
using Core.Common;
using Core.Commands.Params;
using Core.tree;

namespace Engine.Commands.AddressManager
{
  /// <summary>
  /// Команда конфигурирования адреса LON-устройства
  /// </summary>
  public sealed class ConfigureAddressCommand : BaseProgrammCommand
  {
    #region Методы

    public override string GetIconKey()
    {
      return "tsmiConfigureAddress";
    }

    /// <summary>
    /// Процесс выполнения команды
    /// </summary>
    public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
    {
      // Nodes are handled in turn, and a modal dialog can appear for each node, so several
      // selected nodes mean several prompts.
      foreach (var pairGuide in nodesGuid)
      {
        SingleProcessCommand(pairGuide.NodeGuid, parameters);
      }
    }
    
    /// <summary>
    /// Процесс выполнения команды
    /// </summary>
    public void SingleProcessCommand(Guid nodeGuid, BaseParams parameters)
    {
      // The later lines read currInfo and CurrNode, so they run only after the check reports IsOk.
      if (!PreCommandCheck(nodeGuid).IsOk)
        return;

      var oldAddress = ((DeviceCustomInfo)this.currInfo).Addres;
      // The dialog starts with the short domain, segment and node parts of the existing address.
      ConfigureAddressForm form = new ConfigureAddressForm(
        oldAddress.ShortDomenAddres, oldAddress.SegmentAddres, oldAddress.NodeAddres);
      if (form.ShowDialog() != DialogResult.OK)
        return;

      LonAddress newAddress = new LonAddress(form.Domain, form.Segment, form.Cell);
      // The adapter builds the address instance from the current device info and its existing NID.
      // That instance is used for the update and the reset.
      var newAddressInstance = ApplicationManager.Instance.GetNetworkAdapter().CreateAddres(((DeviceCustomInfo)this.currInfo),
        ((DeviceCustomInfo)this.currInfo).Addres.GetNID());
      
      if (!this.UpdateAddressInfo(newAddressInstance, newAddress, this.CurrNode))
        return;
      log.Debug("Reset command sent");

      // If the reset fails, an error box names the node. Reaching this point already required
      // UpdateAddressInfo to return true.
      if (!this.Adapter.Reset(newAddressInstance))
      {
        Core.MessageBox.Show(Localization.Strings.bg108 + currNode.Text, Localization.Strings.bg109, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Обновляет информацию об устройстве
    /// </summary>
    /// <param name="address">Адрес устройства</param>
    /// <param name="info">Новый адрес устройства</param>
    /// <param name="node">Нод в дереве</param>
    /// <returns>Получилось ли все обновить</returns>
    private bool UpdateAddressInfo(IAddres address, IAddres info, CustomTreeNode node)
    {
      // A null address instance counts as success, so no domain, address or NID updates are made.
      if (address == null)
        return true;
      // The domain is written before the address. If either write fails, an error naming the node
      // is logged and the NID bookkeeping below is skipped.
      if (!this.Adapter.UpdateDomain(address, info))
      {
        this.log.Error(Localization.Strings.bg119 + node.Text);
        return false;
      }
      // The second argument is true only when the node being changed is the ksNode itself.
      if (!this.Adapter.UpdateAddress(address, node.Guid == this.ksNode.Guid))
      {
        this.log.Error(Localization.Strings.bg120 + node.Text);
        return false;
      }
      // The old NID string is removed from the data controller before the new one is registered.
      // The new NID is copied into info and bound to CurrNode.
      if (((DeviceCustomInfo)this.currInfo).Addres.GetNID() != null)
        this.dc.DeleteNid(this, Utils.Arrays.ArrayToString(((DeviceCustomInfo)this.currInfo).Addres.GetNID()));
      info.SetNID(address.GetNID());
      this.dc.SetNid(this, Utils.Arrays.ArrayToString(address.GetNID()), this.CurrNode);
      return true;
    }
    #endregion
  }
}
