/*
 * Clears device programming for each selected node. After PreCommandCheck it builds a new device
 * address in one of two ways: from the node's current NID after user confirmation and a domain
 * query, or from an address passed in as AddressParams together with its crypto key. It then runs
 * the clear progress dialog. Unless the dialog is cancelled, the node's programmed state is
 * dropped, and when the node is the segment controller, all devices in its segment are dropped
 * too.
 */
namespace Engine.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Core;
    using Core.Commands;
    using Core.Commands.Params;
    using Core.Common;
    using Core.DeviceTypes;
    using Core.Logger;
    using Core.tree;

    using Engine.Dialogs;
    using Engine.Utils;

    using Localization;

    using MessageBox = Core.MessageBox;

    /// <summary>
    /// Clear Command.
    /// </summary>
    public class Clear : BaseProgrammCommand
    {
        /// <summary>
        /// Хранилище адреса, переданого в команду.
        /// </summary>
        private IAddres newDevAddres;

        public Clear()
        {
        }

        public Clear(string key)
            : base(key)
        {
        }

        /// <summary>
        /// Returns icon key.
        /// </summary>
        /// <returns> Icon key.</returns>
        public override string GetIconKey()
        {
            return "Engine.Images.Clear.ico";
        }

        /// <summary>
        /// Class-specific command process.
        /// </summary>
        /// <param name="nodesGuids"> Selected nodes guid. </param>
        /// <param name="parameters">Parametrs.</param>
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuids, BaseParams parameters)
        {
            // When the parameters carry an address, it is stored in newDevAddres and used for
            // every selected node instead of asking the user.
            var addresParam = parameters as AddressParams;
            if (addresParam != null)
            {
                this.newDevAddres = addresParam.Address;
            }

            foreach (var nodeGuid in nodesGuids)
            {
                this.InnerProcessCommand(nodeGuid.NodeGuid);
            }
        } 

        /// <summary>
        /// Implementation of command execution.
        /// </summary>
        /// <param name="selectedNode">Selected node.</param>
        private void InnerProcessCommand(Guid selectedNode)
        {
            // A failed pre-check ends processing for this node only; the loop in ProcessCommand
            // continues.
            var toExit = this.PreCommandCheck(selectedNode, true, false);
            if (!toExit.IsOk)
            {
                return;
            }

            if (this.newDevAddres == null)
            {
                var caption = string.Format(LocString.KeyToString("Engine.Commands.Clear.Static.Caption"), this.CurrNode.Text);
                if (DialogResult.No == MessageBox.Show(
                                           caption, 
                                           LocString.KeyToString("Attention"), 
                                           MessageBoxButtons.YesNo, 
                                           MessageBoxIcon.Warning))
                {
                    return;
                }

                // The new address reuses the current NID. When NeedReinitialize is true,
                // ReinitializeFoClear supplies the address instead, and a null result stops.
                // Otherwise the domain is queried through the adapter, and a missing reply or
                // DomenID shows the manual-clear message and stops.
                this.newDeviceAddres = this.nf.CreateAddres((DeviceCustomInfo)this.currInfo, this.CurrentAddres.GetNID());
                if (this.NeedReinitialize(this.CurrNode))
                {
                    this.newDeviceAddres = this.ReinitializeFoClear(this.CurrNode);
                    if (this.newDeviceAddres == null)
                    {
                        return;
                    }
                }
                else
                {
                    var queryAd = this.Adapter.QueryDomain(this.newDeviceAddres, 0);
                    if (queryAd == null || queryAd.DomenID == null)
                    {
                        caption = string.Format(
                            LocString.KeyToString("Engine.Commands.Clear.Manual.Caption"), 
                            this.CurrNode.Text);
                        MessageBox.Show(caption, LocString.KeyToString("Error"));
                        return;
                    }
                }
            }
            else
            {
                // With a supplied address, the new address takes its NID and crypto key, and
                // neither the confirmation nor the domain query happens.
                this.newDeviceAddres = this.nf.CreateAddres((DeviceCustomInfo)this.currInfo, this.newDevAddres.GetNID());
                this.newDeviceAddres.SetCryptoKey(this.newDevAddres.GetCryptoKey());
            }

            using (var clearDevice = new ClearProgressDialog(this.ksNode, this.currNode, this.Adapter, this.newDeviceAddres))
            {
                var res = clearDevice.ShowDialog();
                if (res == DialogResult.Cancel)
                {
                    return;
                }

                // Reached only when the dialog returns anything other than Cancel.
                this.currNode.DropProgrammed();

                // When the cleared node is the segment controller itself, every device in its
                // segment also loses its programmed state.
                if (this.ksNode.Guid == this.currNode.Guid)
                {
                    var devices = this.dc.GetDevices(this, this.ksNode.SegmentGuid);
                    foreach (DeviceTreeNode device in devices)
                    {
                        device.DropProgrammed();
                    }
                }

                this.result = new OkResult();
            }
        }
    }
}
