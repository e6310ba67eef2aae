/*
 * Brings a segment node in the device tree into line with the physical segment by running
 * SynchronizeSegmentProgressDialog inside an Import transaction on dc. First it pauses event
 * startup for the node and makes sure an adapter and a segment address are known. When the segment
 * controller has no usable network address, the user picks an adapter and enters an ID. For an
 * imported system whose domain or segment number differs, the numbers are swapped in only for the
 * dialog run and then put back, and every device is flagged as imported and needing its address
 * set. State passes between methods through the inherited currNode, ksNode, Adapter and
 * adapterNode fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Core;
using Core.Commands.Params;
using Core.Common;
using Core.ConfigCreation;
using Core.DeviceTypes;
using Core.Logger;
using Core.tree;
using Engine.Controls;
using Engine.Dialogs;
using Core.Commands;
using Localization;

namespace Engine.Commands
{

    /// <summary>
    /// Класс команды полной синхронизации сегмента
    /// </summary>
    public class SynchronizeSegment : BaseProgrammCommand
    {
        public SynchronizeSegment(string key)
            : base(key)
        {
        }

        /// <summary>
        /// получить ключ строки иконки на кнопке
        /// </summary>
        /// <returns>ключ или пустая строка, если иконка не нужна</returns>
        public override string GetIconKey()
        {
            return "iconKey_SynchronizationSegment";
        }

        /// <summary>
        /// обработка команды
        /// </summary>
        /// <param name="nodesGuid">список пар узлов</param>
        /// <param name="parameters">параметры команды</param>
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // Each pair is synchronized on its own; one node's early return doesn't stop the rest.
            foreach (var pair in nodesGuid)
            {
                SingleProcessCommand(pair.NodeGuid, parameters);
            }
        }

        /// <summary>
        /// обработка единичной команды
        /// </summary>
        /// <param name="nodeGuid">узел сегмента</param>
        /// <param name="parameters">параметры</param>
        private void SingleProcessCommand(Guid nodeGuid, BaseParams parameters)
        {
            // isStarted records whether event startup was running, so it can be restarted at the
            // end instead of closing the adapter.
            var startupManager = ApplicationManager.Instance.GetEventStartupManager();
            bool isStarted = startupManager != null && startupManager.IsStarted(nodeGuid);
            if (isStarted)
            {
                startupManager.Stop(nodeGuid);
            }

            // currNode and ksNode are inherited fields that Adapter_Select and the progress dialog
            // read later.
            currNode = dc.GetNode(this, nodeGuid) as DeviceTreeNode;
            if (currNode == null)
            {
                log.Error(LocString.KeyToString("messText_InternalError"), ShowMessageWindows);
                return;
            }

            ksNode = dc.GetSegmentControllerNode(this, nodeGuid);
            bool isNew = false;
            bool needSelectAdapter = false;
            IAddres address = null;
            int oldSeg = 0;
            int oldDomain = 0;

            // The manual path runs when there is no controller node, or its address or NID is
            // missing; otherwise the adapter is taken from the segment settings.
            if (ksNode == null || ksNode.GetDeviceInfo().Addres == null || ksNode.GetDeviceInfo().Addres.GetNID() == null)
            {
                // Guid.Empty asks for the segments of the whole tree, so authorization is
                // requested when there is at most one.
                if (dc.GetSegments(this, Guid.Empty).Count < 2)
                {
                    dc.NeedAutorization = true;
                }

                // Adapter_Select both opens Adapter and writes the chosen adapter name and type
                // onto currNode; needSelectAdapter makes sure those two values are blanked again
                // after a successful run.
                if (!Adapter_Select())
                {
                    return;
                }

                needSelectAdapter = true;
                // The finally below disposes the dialog on every exit, including the early
                // returns.
                EnterIDDialog enterId = new EnterIDDialog(currNode as SegmentTreeNode, Adapter, null);
                try
                {
                    if (enterId.ShowDialog() == DialogResult.Cancel)
                    {
                        return;
                    }

                    address = enterId.SnAddress;
                    if (address == null)
                    {
                        Core.MessageBox.Show(LocString.KeyToString("messText_NotSelectID"), LocString.KeyToString("messCaption_NotSelectID"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // A segment address of 0 is refused even when the dialog returned an address.
                    if (address.SegmentAddres == 0)
                    {
                        Core.MessageBox.Show(LocString.KeyToString("messText_InvalidSegmentAddres"), LocString.KeyToString("messCaption_NotSelectID"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // если сегмент импортирован, то спрашиваем у пользователя о том, не 
                    // изменить ли адрес
                    if (!dc.IsNewSystem(this, currNode.SystemGuid))
                    {
                        if (currNode.ParentNode.Info.Number != address.ShortDomenAddres)
                        {
                            var mess = string.Format(LocString.KeyToString("messText_NotSyncWithNodeDomainID"), address.ShortDomenAddres);
                            var dialogResult = Core.MessageBox.Show(mess, LocString.KeyToString("messCaption_Warning"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                            if (dialogResult == DialogResult.No)
                            {
                                return;
                            }

                            isNew = true;
                        }
                        else if (currNode.Info.Number != address.SegmentAddres)
                        {
                            var mess = string.Format(LocString.KeyToString("messText_NotSyncWithNodeSegmentID"), address.SegmentAddres);
                            var dialogResult = Core.MessageBox.Show(mess, LocString.KeyToString("messCaption_Warning"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                            if (dialogResult == DialogResult.No)
                            {
                                return;
                            }

                            isNew = true;
                        }
                    }

                    // When isNew is set, the entered numbers are applied under the config-mode
                    // holder and the old ones kept, so the tree can be restored after the dialog.
                    // Otherwise the entered numbers become permanent and the segment and system
                    // are reported as edited.
                    if (isNew)
                    {
                        using (ConfigModeSingle.GetHolder())
                        {
                            oldDomain = currNode.ParentNode.Info.Number;
                            oldSeg = currNode.Info.Number;
                            currNode.ParentNode.Info.Number = address.ShortDomenAddres;
                            currNode.Info.Number = address.SegmentAddres;
                        }
                    }
                    else
                    {
                        currNode.ParentNode.Info.Number = address.ShortDomenAddres;
                        currNode.Info.Number = address.SegmentAddres;
                        dc.NodeEdited(this, currNode.SegmentGuid);
                        dc.NodeEdited(this, currNode.SystemGuid);
                    }

                    // The controller is looked up again by currNode.Guid, and a child node of type
                    // deviceNodeKeyGroundKS is created if none exists, so SetAddres always gets
                    // controller info.
                    ksNode = dc.GetSegmentControllerNode(this, currNode.Guid);
                    if (ksNode == null)
                    {
                        ksNode = currNode.AddNode(string.Empty, "deviceNodeKeyGroundKS") as DeviceTreeNode;
                    }

                    dc.SetAddres(ksNode.Info as DeviceCustomInfo);
                }
                finally
                {
                    enterId.Dispose();
                }
            }
            else
            {
                // The adapter node comes from the segment settings. A known adapter whose
                // NidAddres differs from the localized messText_SupplierUserChannel text goes
                // through PreBuildSegmentCheck. A missing one, or one equal to that text, makes
                // the user choose an adapter instead.
                CustomTreeNode tempNode = dc.GetNode(this, (currNode.Info as Segment).GetAdapterNode());
                if (tempNode != null && ((LonDevice)tempNode.Info).NidAddres != LocString.KeyToString("messText_SupplierUserChannel"))
                {
                    if (!PreBuildSegmentCheck(nodeGuid))
                    {
                        return;
                    }
                }
                else if (!Adapter_Select())
                {
                    return;
                }
            }

            // Everything the dialog changes in dc belongs to this transaction; the catch below
            // rolls it back and rethrows, so CommitTransaction runs only on success.
            dc.StartTransaction(this, TransactionType.Import);
            try
            {
                SynchronizeSegmentProgressDialog dlg = new SynchronizeSegmentProgressDialog(currNode, Adapter, adapterNode, isNew);
                try
                {
                    dlg.ShowDialog();
                    // On failure the transaction is undone and any temporary numbers are put back.
                    // Example: old domain 3 and segment 5 with entered 4 and 6 go back to 3 and 5.
                    if (!dlg.Result)
                    {
                        dc.RollbackTransaction(this);
                        if (isNew)
                        {
                            using (ConfigModeSingle.GetHolder())
                            {
                                currNode.ParentNode.Info.Number = (byte)oldDomain;
                                currNode.Info.Number = (byte)oldSeg;
                            }
                        }

                        return;
                    }

                    // On success with isNew, the old domain and segment numbers are restored.
                    // Every node is renamed with its own CustomName, and each LonDevice keeps its
                    // current Addres as OldAddres and is flagged as imported and needing its
                    // address set.
                    if (isNew)
                    {
                        using (ConfigModeSingle.GetHolder())
                        {
                            currNode.ParentNode.Info.Number = (byte)oldDomain;
                        }

                        // Unlike the domain number above, the segment number is set outside the
                        // config-mode holder.
                        currNode.Info.Number = (byte)oldSeg;
                        TreeInspector ins = new TreeInspector(currNode);
                        while (ins.GetNext())
                        {
                            using (ConfigModeSingle.GetHolder())
                            {
                                ins.Current.RenameNode(ins.Current.CustomName, false);
                            }

                            var info = ins.Current.Info as LonDevice;
                            if (info != null)
                            {
                                info.WasImported = true;
                                info.OldAddres = info.Addres;
                                info.IsNeedSetAddress = true;
                                dc.NodeEdited(this, ins.Current.Guid);
                            }
                        }
                    }
                    else
                    {
                        // Without isNew, every node under the segment is renamed with its own
                        // CustomName, with no flags changed.
                        TreeInspector ins = new TreeInspector(currNode);
                        while (ins.GetNext())
                        {
                            using (ConfigModeSingle.GetHolder())
                            {
                                ins.Current.RenameNode(ins.Current.CustomName, false);
                            }
                        }
                    }
                }
                finally
                {
                    dlg.Dispose();
                }

                // The segment is fetched again by nodeGuid to clear the adapter name and type that
                // Adapter_Select stored.
                if (needSelectAdapter)
                {
                    var segmentNode = dc.GetNode(this, nodeGuid) as SegmentTreeNode;
                    segmentNode.GetDeviceInfo().AdapterName = string.Empty;
                    (segmentNode.Info as Segment).AdapterType = string.Empty;
                }
            }
            catch (Exception)
            {
                dc.RollbackTransaction(this);
                throw;
            }

            dc.CommitTransaction(this);
            // Link changes are reported for the system that holds the node, after the commit.
            dc.NodeLinksChange(this, dc.GetNode(this, nodeGuid).SystemGuid, null);
            
            // A previously running startup takes over the adapter; otherwise the adapter is closed
            // here.
            if (isStarted)
            {
                startupManager.Start(nodeGuid);
            }
            else
            {
                ApplicationManager.Instance.CloseAdapter(Adapter);
            }

            result = new OkResult();
        }

        /// <summary>
        /// Выбрать адаптер
        /// </summary>
        /// <returns>Был ли выбран адаптер</returns>
        private bool Adapter_Select()
        {
            string adapterName = string.Empty;
            string adapterType = string.Empty;
            string adapterUrl = string.Empty;
            // Local applications use SystemAddresFormLocal and pass the literal key
            // messText_UserChannel as the URL; other types use SystemAddresForm and its
            // AdapterUrl.
            if (ApplicationManager.Instance.ApplicationType == ApplicationType.Local)
            {
                SystemAddresFormLocal frm = new SystemAddresFormLocal(string.Empty);
                try
                {
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        adapterName = frm.AdapterName;
                        adapterUrl = "messText_UserChannel";
                        adapterType = frm.AdapterType;
                    }
                }
                finally
                {
                    frm.Dispose();
                }
            }
            else
            {
                SystemAddresForm frm = new SystemAddresForm(string.Empty);
                try
                {
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        adapterName = frm.AdapterName;
                        adapterUrl = frm.AdapterUrl;
                        adapterType = frm.AdapterType;
                    }
                }
                finally
                {
                    frm.Dispose();
                }
            }

            // An empty name means the form wasn't confirmed, so no adapter is opened and currNode
            // stays unchanged.
            if (string.IsNullOrEmpty(adapterName))
            {
                return false;
            }

            Adapter = ApplicationManager.Instance.GetAdapter(adapterUrl, adapterName, null);
            if (Adapter == null)
            {
                return false;
            }

            // The adapter name and type are written onto currNode only after GetAdapter returned
            // an adapter.
            currNode.GetDeviceInfo().AdapterName = adapterName;
            (currNode.Info as Segment).AdapterType = adapterType;
            return true;
        }

        /// <summary>
        /// Необходимо ли выполнятять остановку/запуск событий для данной команды
        /// </summary>
        /// <returns>Требуется или нет</returns>
        public override bool IsNeedStartStop()
        {
            // Returning true asks the caller to stop and start events around this command.
            return true;
        }
    }
}
