/*
 * Builds a network segment for each selected node. It pauses any running startup for the node and
 * makes sure the segment has an adapter and an address, asking the user through dialogs when the
 * segment controller has no NID yet. It then runs a preparatory programmer command and drives the
 * progress dialog inside a data transaction. When the entered address changes the stored domain or
 * segment number, the old numbers are kept in locals so they can be written back later. The fields
 * ksNode, currNode, Adapter and result are shared with the base command and are filled in as the
 * steps run.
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
    using Core.ConfigCreation;
    using Core.DeviceTypes;
    using Core.tree;

    using Engine.Controls;
    using Engine.Dialogs;

    using Localization;

    using Arrays = Engine.Utils.Arrays;
    using MessageBox = Core.MessageBox;

    /// <summary>
    /// Build Segment Command.
    /// </summary>
    public class BuildSegment : BaseProgrammCommand
    {
        /// <summary>
        /// Returns icon key.
        /// </summary>
        /// <returns> Icon key.</returns>
        public override string GetIconKey()
        {
            return "Engine.Images.ClearAll.ico";
        }

        /// <summary>
        /// Class-specific command process.
        /// </summary>
        /// <param name="nodesGuid"> Selected nodes guid. </param>
        /// <param name="parameters">Process params.</param>
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // Each node is built separately; a cancel or early return for one node leaves
            // BuildSegmentForNode only, so the loop goes on with the next node.
            foreach (PairGuids node in nodesGuid)
            {
                this.BuildSegmentForNode(node.NodeGuid, parameters);
            }
        }

        /// <summary>
        /// Build Segment Process.
        /// </summary>
        /// <param name="selectedNode">Selected node.</param>
        /// <param name="parameters">Process params.</param>
        private void BuildSegmentForNode(Guid selectedNode, BaseParams parameters)
        {
            // needSetAdress records that the user accepted a changed domain or segment number;
            // oldDomen and oldSegment keep the previous numbers and start at 0, so they only carry
            // meaning when needSetAdress is true.
            var needSetAdress = false;
            IAddres addres = null;
            var oldDomen = 0;
            var oldSegment = 0;
            {
                var startupManager = ApplicationManager.Instance.GetEventStartupManager();
                // A null startup manager counts as not started, so neither Stop nor the restart in
                // the finally block is called.
                var isStarted = startupManager != null && startupManager.IsStarted(selectedNode);
                try
                {
                    if (isStarted)
                    {
                        // The finally block below restarts the node on every exit, including early
                        // returns and exceptions, so a node that was started ends up started
                        // again.
                        startupManager.Stop(selectedNode);
                    }

                    // The interactive path runs when there is no segment controller node, or it
                    // has no address, or its address has no NID; otherwise only
                    // PreBuildSegmentCheck runs.
                    this.ksNode = this.dc.GetSegmentControllerNode(this, selectedNode);
                    if (this.ksNode == null
                        || this.ksNode.GetDeviceInfo().Addres == null
                        || this.ksNode.GetDeviceInfo().Addres.GetNID() == null)
                    {
                        // GetSegments is called with Guid.Empty; when it yields fewer than two
                        // segments, NeedAutorization is set on the data container.
                        if (this.dc.GetSegments(this, Guid.Empty).Count < 2)
                        {
                            this.dc.NeedAutorization = true;
                        }

                        this.currNode = this.dc.GetNode(this, selectedNode) as DeviceTreeNode;
                        if (this.currNode == null)
                        {
                            this.log.Error(LocString.KeyToString("Engine.Commands.RootMiss.Internal.Error"), ShowMessageWindows);
                            return;
                        }

                        // Must run after currNode is set, because the adapter chooser writes the
                        // adapter name and type onto currNode.Info; a cancelled chooser or an
                        // adapter that cannot be obtained ends the build.
                        if (!this.ChooseAdapterFormForBuildSegment())
                        {
                            return;
                        }

                        var form = new EnterIDDialog(this.currNode as SegmentTreeNode, this.Adapter, null);
                        try
                        {
                            if (form.ShowDialog() == DialogResult.Cancel)
                            {
                                return;
                            }

                            // A null address, or one whose segment address is 0, is rejected with
                            // an error box and the build stops.
                            addres = form.SnAddress;
                            if (addres == null)
                            {
                                MessageBox.Show(LocString.KeyToString("BuildSegmentProgress.EmptyAddress"), LocString.KeyToString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }

                            if (addres.SegmentAddres == 0)
                            {
                                MessageBox.Show(LocString.KeyToString("BuildSegmentProgress.EmptySAAddress"), LocString.KeyToString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }

                            // For an existing system the entered address is compared with the
                            // stored numbers, domain first, then segment; because of the else-if,
                            // only the domain prompt appears when both differ. Example: parent
                            // number 1 and entered domain 2 give the SubnetChanged prompt, where
                            // Yes sets needSetAdress and No ends the build.
                            if (!this.dc.IsNewSystem(this, this.currNode.SystemGuid))
                            {
                                if (this.currNode.ParentNode.Info.Number != addres.ShortDomenAddres)
                                {
                                    var text = string.Format(LocString.KeyToString("BuildSegmentProgress.SubnetChanged"), addres.ShortDomenAddres);
                                    var dialogResult = MessageBox.Show(text, LocString.KeyToString("Attention"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                    if (dialogResult == DialogResult.No)
                                    {
                                        return;
                                    }

                                    needSetAdress = true;
                                }
                                else if (this.currNode.Info.Number != addres.SegmentAddres)
                                {
                                    var text = string.Format(LocString.KeyToString("BuildSegmentProgress.SegmentChanged"), addres.SegmentAddres);

                                    var dialogResult = MessageBox.Show(text, LocString.KeyToString("Attention"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                    if (dialogResult == DialogResult.No)
                                    {
                                        return;
                                    }

                                    needSetAdress = true;
                                }
                            }

                            if (needSetAdress)
                            {
                                // The old numbers are saved before being overwritten so the
                                // failure and success paths below can put them back; the writes
                                // happen inside a ConfigModeSingle holder scope.
                                using (ConfigModeSingle.GetHolder())
                                {
                                    oldDomen = this.currNode.ParentNode.Info.Number;
                                    oldSegment = this.currNode.Info.Number;
                                    this.currNode.ParentNode.Info.Number = addres.ShortDomenAddres;
                                    this.currNode.Info.Number = addres.SegmentAddres;
                                }
                            }
                            else
                            {
                                // For a new system or unchanged numbers, the numbers are written
                                // directly and both the segment and system nodes are reported as
                                // edited.
                                this.currNode.ParentNode.Info.Number = addres.ShortDomenAddres;
                                this.currNode.Info.Number = addres.SegmentAddres;
                                this.dc.NodeEdited(this, this.currNode.SegmentGuid);
                                this.dc.NodeEdited(this, this.currNode.SystemGuid);
                            }
                        }
                        finally
                        {
                            form.Dispose();
                        }
                    }
                    else
                    {
                        // When the controller already has a NID, the dialogs are skipped and
                        // PreBuildSegmentCheck alone decides whether to go on.
                        if (!this.PreBuildSegmentCheck(selectedNode))
                        {
                            return;
                        }
                    }

                    // Runs another programmer command, chosen by this fixed GUID, on the current
                    // node with empty params; a false result ends the build before any transaction
                    // starts.
                    if (!ApplicationManager.Instance.GetProgrammer().Run(new Guid("{EAB6D47E-CFF2-458a-9080-305835E9F5C6}"), this.currNode.Guid, new BaseParams()))
                    {
                        return;
                    }

                    // The transaction opened here is rolled back when the progress dialog reports
                    // failure and is committed otherwise, after the per-device updates below.
                    this.dc.StartTransaction(this, TransactionType.Add);
                    var form1 = new BuildSegmentProgressDialog(this.currNode, this.Adapter, this.adapterNode, needSetAdress);
                    try
                    {
                        form1.ShowDialog();
                        // On failure, after the rollback, changed numbers are written back from
                        // the saved values; for example, oldDomen 1 and oldSegment 4 restore
                        // parent number 1 and segment number 4.
                        if (!form1.Result)
                        {
                            this.dc.RollbackTransaction(this);
                            if (needSetAdress)
                            {
                                using (ConfigModeSingle.GetHolder())
                                {
                                    this.currNode.ParentNode.Info.Number = (byte)oldDomen;
                                    this.currNode.Info.Number = (byte)oldSegment;
                                }
                            }

                            return;
                        }

                        // On success with a changed address, the stored numbers are also set back
                        // to their old values. Then each node the TreeInspector yields from the
                        // segment is renamed with its own custom name. Each LonDevice among them
                        // gets WasImported true, OldAddres set to its current Addres and
                        // IsNeedSetAddress true, and its node is reported as edited.
                        if (needSetAdress)
                        {
                            using (ConfigModeSingle.GetHolder())
                            {
                                this.currNode.ParentNode.Info.Number = (byte)oldDomen;
                            }

                            this.currNode.Info.Number = (byte)oldSegment;
                            var treeInspector = new TreeInspector(this.currNode);
                            while (treeInspector.GetNext())
                            {
                                using (ConfigModeSingle.GetHolder())
                                {
                                    treeInspector.Current.RenameNode(treeInspector.Current.CustomName, false);
                                }

                                var device = treeInspector.Current.Info as LonDevice;
                                if (device != null)
                                {
                                    device.WasImported = true;
                                    device.OldAddres = device.Addres;
                                    device.IsNeedSetAddress = true;
                                    this.dc.NodeEdited(this, treeInspector.Current.Guid);
                                }
                            }
                        }
                    }
                    finally
                    {
                        form1.Dispose();
                    }

                    this.dc.CommitTransaction(this);

                    // FixModel runs unless the parameters are BoolParams with Value true; any
                    // other params type, including plain BaseParams, leads to the model fix.
                    if (!(parameters is BoolParams) || !((BoolParams)parameters).Value)
                    {
                        using (ConfigModeSingle.GetHolder())
                        {
                            this.dc.FixModel(this.currNode.System);
                        }
                    }
                }
                finally
                {
                    if (isStarted)
                    {
                        startupManager.Start(selectedNode);
                    }
                }
            }

            // result is set to OkResult only when the whole sequence completes; early returns
            // leave it as it was.
            this.result = new OkResult();
        }

        private bool ChooseAdapterFormForBuildSegment()
        {
            // The three values stay empty when the dialog is not confirmed with OK, which makes
            // the empty-name check below return false.
            var adapterName = string.Empty;
            var adapterUrl = string.Empty;
            var adapterType = string.Empty;

            if (ApplicationManager.Instance.ApplicationType == ApplicationType.AppServer)
            {
                var form = new SystemAddresFormLocal(string.Empty);
                try
                {
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        adapterName = form.AdapterName;
                        adapterUrl = "pc://" + Environment.MachineName + "/" + adapterName;
                        adapterType = form.AdapterType;
                    }
                }
                finally
                {
                    form.Dispose();
                }
            }
            else
            {
                var form = new SystemAddresForm(string.Empty);
                try
                {
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        adapterName = form.AdapterName;
                        adapterUrl = form.AdapterUrl;
                        adapterType = form.AdapterType;
                    }
                }
                finally
                {
                    form.Dispose();
                }
            }

            if (string.IsNullOrEmpty(adapterName))
            {
                return false;
            }

            // A null adapter also returns false, and then currNode.Info is left unchanged.
            this.Adapter = ApplicationManager.Instance.GetAdapter(adapterUrl, adapterName, null);
            if (this.Adapter == null)
            {
                return false;
            }

            // The name and type are stored on the segment info only after a usable adapter was
            // obtained; the info is cast to Segment to set the type.
            this.currNode.Info.AdapterName = adapterName;
            ((Segment)this.currNode.Info).AdapterType = adapterType;
            return true;
        }
    }
}
