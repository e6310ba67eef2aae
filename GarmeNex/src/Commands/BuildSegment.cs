/*
 * Builds the first segment over a network adapter, showing progress in a dialog, and pauses that
 * segment's event startup manager while doing so. For each selected node it stops the manager if
 * it is running. FoundKSG then fills segmentNode and ksNode. The adapter comes from the user
 * choosing a network interface when there is no segment or it has no adapter name; otherwise it is
 * the adapter named in the segment info. Every early return restarts a paused manager. After the
 * dialog the manager is restarted or the adapter closed, the node is reselected and an OK result
 * is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using Localization;
using GarmeNex.Dialogs;
using Engine;

namespace GarmeNex.Commands
{
    /// <summary>
    /// Reuses the adapter helpers and node fields of BShesBaseProgramm.
    /// </summary>
    public class BuildSegment : BShesBaseProgramm
    {
        public BuildSegment(string key)
            :base(key)
        {
        }

        /// <summary>
        /// получить иконку команды.
        /// </summary>
        public override string GetIconKey()
        {
            // Key of the icon shown for this command.
            return "ActionBuildSegment";
        }

        #region Переопределения класса BaseCommand

        /// <summary>
        /// Выполняет действия команды
        /// </summary>
        /// <param name="nodesGuid">Guids веток, над которыми выполняем команду</param>
        /// <param name="parameters">Параметры команды</param>
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // Nodes are processed one after another, and each one can open its own dialog.
            foreach (PairGuids pg in nodesGuid)
            {
                SingleProcessCommand(pg.NodeGuid, parameters);
            }
        }
        #endregion Переопределения класса BaseCommand

        private void SingleProcessCommand(Guid nodeGuid, BaseParams parameters)
        {
            StartupManager statrupManager = ApplicationManager.Instance.GetEventStartupManager();

            bool wasStarted = false;
            // Only the first segment returned is checked and, if running, stopped.
            CustomTreeNode segment = dc.GetSegments(this, Guid.Empty).FirstOrDefault();
            if (segment != null)
            {
                wasStarted = statrupManager.IsStarted(segment.Guid);
                if (wasStarted)
                {
                    statrupManager.Stop(segment.Guid);
                }
            }

            // FoundKSG sets segmentNode, which GetAdapter and the progress dialog both read.
            FoundKSG(nodeGuid);
            // This branch is taken when no segment exists or no adapter name is stored for it. In
            // that case the user picks the interface; otherwise the stored adapter is opened by
            // name.
            if (segment == null || string.IsNullOrEmpty(segment.Info.AdapterName))
            {
                currNode = dc.GetNode(this, nodeGuid) as DeviceTreeNode;
                if (currNode == null)
                {
                    log.Error(LocString.KeyToString("@+BaseProgrammCommandID100"), ShowMessageWindows);
                    // wasStarted can be true only when a segment was found, so segment is non-null
                    // whenever Start runs here.
                    if (wasStarted) statrupManager.Start(segment.Guid);
                    return;
                }

                SegmentTreeNode segmentTreeNode = dc.GetSegments(this, nodeGuid).First() as SegmentTreeNode;
                if (segmentTreeNode == null)
                {
                    log.Error(LocString.KeyToString("@+BuildSegmentID668"), ShowMessageWindows);
                    if (wasStarted) statrupManager.Start(segment.Guid);
                    return;
                }

                // If no interface is chosen, the command ends after restoring the manager's state.
                if (!SelectNetInterface())
                {
                    if (wasStarted) statrupManager.Start(segment.Guid);
                    return;
                }
            }
            else
            if(!GetAdapter())
            {
                log.Error(LocString.KeyToString("@+ProgrammID629"), true);
                if (wasStarted) statrupManager.Start(segment.Guid);
                return;
            }

            using (BuildSegmentProgressDialog dlg = new BuildSegmentProgressDialog(segmentNode, Adapter))
            {
                dlg.ShowDialog();
            }

            // A manager that was running before is restarted. CloseAdapter is called only when the
            // manager was not running.
            if (wasStarted)
            {
                statrupManager.Start(segment.Guid);
            }
            else
            {
                CloseAdapter();
            }

            // The node is reselected after the build, and only then is success recorded.
            dc.ReSelectNode(this, nodeGuid, Core.SegmentIndex.First);
            result = new OkResult();
        }
    }
}
