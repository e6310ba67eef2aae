/*
 * Clears a device's address after the user confirms. For each selected node it runs the inherited
 * pre-check and asks for confirmation. It then gets an address to reach the device, either by
 * reinitializing or by building one from the device info and current NID. It sends Leave Domain
 * and Reset to that address and, only if Reset succeeds, removes the stored NID and marks the node
 * as not programmed.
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

    using Engine.Utils;

    using Localization;

    using MessageBox = System.Windows.Forms.MessageBox;

    /// <summary>
    /// Clear Address Command.
    /// </summary>
    public class ClearAddres : BaseProgrammCommand
    {
        /// <summary>
        /// Returns icon key.
        /// </summary>
        /// <returns>Icon key.</returns>
        public override string GetIconKey()
        {
            return "Engine.Images.Clear.ico";
        }

        /// <summary>
        /// Class-specific command process.
        /// </summary>
        /// <param name="nodesGuids"> Selected nodes guid. </param>
        /// <param name="parameters">Parameters.</param>
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuids, BaseParams parameters)
        {
            // Each node is handled on its own, so a cancel or failure on one node ends only that
            // node's call and the loop goes on to the next.
            foreach (var nodeGuid in nodesGuids)
            {
                this.SingleProcessCommand(nodeGuid.NodeGuid, parameters);
            }
        } 

        /// <summary>
        /// Class-specific single command process.
        /// </summary>
        /// <param name="nodeGuid">Selected node guid.</param>
        /// <param name="parameters">Parameters.</param>
        public void SingleProcessCommand(Guid nodeGuid, BaseParams parameters)
        {
            // If the pre-check fails, the method returns silently and nothing is sent to the
            // device.
            var toExit = this.PreCommandCheck(nodeGuid);
            if (!toExit.IsOk)
            {
                return;
            }

            var msg = string.Format(LocString.KeyToString("Engine.Clear.Addres.Caption"), this.CurrNode.Text);
            // Answering No cancels before any message reaches the device.
            if (DialogResult.No == MessageBox.Show(msg, "Error", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
            {
                return;
            }

            // When reinitialization is needed, ShortReinitialize supplies the target address, and
            // a null result aborts the whole clear.
            if (this.NeedReinitialize(this.CurrNode))
            {
                this.newDeviceAddres = this.ShortReinitialize(this.CurrNode);
                if (this.newDeviceAddres == null)
                {
                    return;
                }
            }
            else
            {
                this.newDeviceAddres = this.nf.CreateAddres((DeviceCustomInfo)this.currInfo, this.CurrentAddres.GetNID());
            }

            this.log.Debug("Send Leave Domain message.");
            // The Leave Domain result is not checked; only Reset decides whether the clear goes
            // on.
            this.Adapter.LeaveDomain(this.newDeviceAddres);

            this.log.Debug("Send Reset message.");
            if (!this.Adapter.Reset(this.newDeviceAddres))
            {
                // After a failed reset the stored NID and the node's programmed state stay as they
                // were.
                MessageBox.Show("Engine.ResetUnseccessful.Caption" + this.currNode.Text, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The stored NID is deleted only when one exists. In both cases the info's NID is then
            // set to null.
            if (((DeviceCustomInfo)this.currInfo).Addres.GetNID() != null)
            {
                this.dc.DeleteNid(this, Arrays.ArrayToString(((DeviceCustomInfo)this.currInfo).Addres.GetNID()));
            }

            ((DeviceCustomInfo)this.currInfo).Addres.SetNID(null);
            this.currNode.DropProgrammed();
        }
    }
}
