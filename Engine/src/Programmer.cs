/*
 * Runs device commands against tree nodes. The node pairs are grouped by the segment controller
 * node each resolves to, and the command runs once per group. While a start/stop command runs, the
 * segment's event startup manager is paused; afterwards it is resumed or restarted. A per-instance
 * counter keyed by segment guid tracks nested start/stop commands, because chained next commands
 * re-enter Run recursively. Only the outermost call therefore releases the adapter, restarts
 * monitoring and triggers invalidation. Client-side commands go to CommandExecutor when one is
 * set. Failures are logged, shown in a localized message box, and the command's adapter is closed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Aga.Controls.Tree;
using BaseAdapter.Exceptions;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.DeviceTypes;
using Core.Logger;
using Core.tree;
using Engine.Commands;
using Localization;
using MessageBox = Core.MessageBox;


namespace Engine
{
    public class Programmer
    {
        protected readonly Logger log = ApplicationManager.Instance.GetLogger();
        private Core.Commands.ICommandExecutor commandExecutor;
        /// <summary>
        /// Number of start/stop commands currently in progress per segment guid, with Guid.Empty
        /// for groups that have no controller. An entry is added on the first increment and removed
        /// when it drops back to zero.
        /// </summary>
        private readonly Dictionary<Guid, Int32> segmentCommandCounts = new Dictionary<Guid, Int32>();

        public Core.Commands.ICommandExecutor CommandExecutor
        {
            get { return commandExecutor; }
            set { commandExecutor = value; }
        }

        /// <summary>
        /// Groups pairs under the guid of the segment controller node found for each NodeGuid,
        /// keeping input order within a group. Pairs without a controller all go under Guid.Empty.
        /// Example: A and B under controller K and C with none give {K: [A, B], Empty: [C]}.
        /// </summary>
        protected static Dictionary<Guid, List<PairGuids>> SaveSegmentControlTreeNodes(IEnumerable<PairGuids> pairGuids)
        {
            PairGuids pairGuid = default(PairGuids);
            var result = new Dictionary<Guid, List<PairGuids>>();

            foreach (var item in pairGuids)
            {
                pairGuid = item;
            
            	var controlTreeNode = ApplicationManager.Instance.GetDataController().GetSegmentControllerNode(pairGuid.NodeGuid);
            
                if (controlTreeNode != null)
                {
                    if (!result.ContainsKey(controlTreeNode.Guid))
                        result.Add(controlTreeNode.Guid, new List<PairGuids>());
            
                    result[controlTreeNode.Guid].Add(pairGuid);
                }
                else
                {
                    if (!result.ContainsKey(Guid.Empty))
                        result.Add(Guid.Empty, new List<PairGuids>());
            
                    result[Guid.Empty].Add(pairGuid);
                }
            }

            return result;
        }

        /// <summary>
        /// Closes the command's adapter only when the first pair that resolves to a controller
        /// belongs to a UiDirect segment and the application is not a HardwareServer. It does
        /// nothing for a null list, when no pair resolves, or when the startup manager already
        /// reports started.
        /// </summary>
        private static void ReleaseDirectAdapter(IEnumerable<PairGuids> pairGuidsList, BaseCommand command)
        {
            if (pairGuidsList == null)
                return;
            if (ApplicationManager.Instance.GetEventStartupManager().IsStarted())
                return;
            PairGuids pairGuids = default(PairGuids);
            SegmentControlTreeNode controlTreeNode = null;
            foreach (var item in pairGuidsList)
            {
                pairGuids = item;
                controlTreeNode = ApplicationManager.Instance.GetDataController().GetSegmentControllerNode(pairGuids.NodeGuid);
                if (controlTreeNode != null)
                    break;
            }

            if (controlTreeNode != null)
            {
                var adapterType = ((Segment) controlTreeNode.Segment.Info).AdapterType;
                if (adapterType == BaseConstants.UiDirect && ApplicationManager.Instance.ApplicationType != ApplicationType.HardwareServer)
                {
                    CloseCommandAdapter(command);
                }
            }
        }

        /// <summary>
        /// ksgGuid is a controller node guid produced by SaveSegmentControlTreeNodes. Returns false
        /// when the command throws or leaves a NoProcessResult, and true otherwise.
        /// </summary>
        protected virtual Boolean RunInSegment(Guid ksgGuid, BaseCommand baseCommand, List<PairGuids> pairGuids, Boolean freeAdapter, BaseParams parameters)
        {
            var returnValue = true;
            var ksgSegmentGuid = Guid.Empty;
            // For the Guid.Empty group the segment guid stays empty, so nothing is paused or
            // resumed, yet the counter is still kept under the Guid.Empty key.
            if (ksgGuid != Guid.Empty)
            {
                ksgSegmentGuid = ApplicationManager.Instance.GetDataController().GetNode(this, ksgGuid).SegmentGuid;
            }

            // Counts the command before anything can throw, so the finally block always has a
            // matching entry to decrement.
            if (baseCommand.IsNeedStartStop())
            {
                if (!segmentCommandCounts.ContainsKey(ksgSegmentGuid))
                    segmentCommandCounts.Add(ksgSegmentGuid, 0);
                segmentCommandCounts[ksgSegmentGuid] = segmentCommandCounts[ksgSegmentGuid] + 1;
            }

            var startupManager = ApplicationManager.Instance.GetEventStartupManager();

            try
            {
                // Pauses the startup manager only when there are pairs, a real segment, and a
                // start/stop command.
                if (pairGuids.ListAny() && ksgSegmentGuid != Guid.Empty && baseCommand.IsNeedStartStop())
                    startupManager.Pause(ksgSegmentGuid);
                try
                {
                    baseCommand.ProcessCommand(pairGuids, parameters);
                    if (baseCommand.GetResult().GetState() == CommandResultState.Ok)
                    {
                        // A next command is chained only after an Ok result and runs through the
                        // public Run with its own parameters, so freeAdapter is true. If it
                        // touches the same segment, it raises the counter to 2 and leaves the
                        // resume to this outer call.
                        var nextCommand = baseCommand.GetNextCommand();
                        if (nextCommand != null)
                            Run(nextCommand, pairGuids, nextCommand.GetParametrs());
                    }
                }
                catch (BaseAdapterException e)
                {
                    // The finally block still runs after these early returns, so the counter is
                    // always rebalanced.
                    MessageBox.Show(LocString.KeyToString("M_ERROR_READ"), LocString.KeyToString("MC_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    CloseCommandAdapter(baseCommand);
                    log.Error("Wrong connect to the adapter!", e);
                    return false;
                }
                catch (Exception e)
                {
                    CloseCommandAdapter(baseCommand);
                    log.Error("Error when processing the command!", e);
                    MessageBox.Show(LocString.KeyToString("M_ERROR_COMMON"), LocString.KeyToString("MC_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // A NoProcessResult yields false even though no exception occurred.
                if (baseCommand.GetResult() is NoProcessResult)
                    returnValue = false;
            }
            finally
            {
                if (baseCommand.IsNeedStartStop())
                {
                    // A count of 1 means this is the outermost start/stop command on the segment.
                    // Only then is the direct adapter released and the paused startup manager
                    // either started afresh (for BaseProgramm) or resumed. With freeAdapter false,
                    // the manager is left paused.
                    if (segmentCommandCounts[ksgSegmentGuid] == 1 && ksgSegmentGuid != Guid.Empty && baseCommand.IsNeedStartStop())
                    {
                        if (freeAdapter)
                            ReleaseDirectAdapter(pairGuids, baseCommand);
                        if (startupManager.IsPaused(ksgSegmentGuid))
                        {
                            if (freeAdapter)
                            {
                                if (baseCommand is BaseProgramm)
                                {
                                    ApplicationManager.Instance.GetLogger().Debug("Starting monitoring after command processed");
                                    startupManager.Start(ksgSegmentGuid);
                                }
                                else
                                    startupManager.Resume(ksgSegmentGuid);
                            }
                        }
                    }
                    segmentCommandCounts[ksgSegmentGuid] = segmentCommandCounts[ksgSegmentGuid] - 1;
                }
                // Invalidation happens only once no start/stop command remains for the segment,
                // either because the key is absent or because it has just reached zero. A non
                // start/stop command nested inside one therefore skips it.
                if ((segmentCommandCounts.ContainsKey(ksgSegmentGuid) && segmentCommandCounts[ksgSegmentGuid] == 0) || !segmentCommandCounts.ContainsKey(ksgSegmentGuid))
                {
                    if (baseCommand.NeedInvalidate())
                        ApplicationManager.Instance.GetDataController().DoneSomething(this);
                }
                if (baseCommand.IsNeedStartStop())
                {
                    if (segmentCommandCounts[ksgSegmentGuid] == 0)
                        segmentCommandCounts.Remove(ksgSegmentGuid);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Because of the short-circuit &amp;&amp;, once one group returns false, RunInSegment is
        /// not called for the remaining groups. The final NoProcessResult check reads the result
        /// the command holds after its last processed group.
        /// </summary>
        protected virtual Boolean Run(BaseCommand baseCommand, IEnumerable<PairGuids> pairGuids, Boolean freeAdapter, BaseParams parameters)
        {
            // Client-side commands with an executor bypass grouping, pausing and counting
            // entirely.
            if (CommandExecutor != null && baseCommand.GetRunType() == RunType.ClientSide)
                return CommandExecutor.ExecuteCommand(baseCommand.Guid, pairGuids, parameters);

            var returnValue = true;

            var guids = SaveSegmentControlTreeNodes(pairGuids);
            foreach (var segment in guids)
            {
                returnValue = returnValue && RunInSegment(segment.Key, baseCommand, segment.Value, freeAdapter, parameters);
            }

            if (baseCommand.GetResult() is NoProcessResult)
                returnValue = false;

            return returnValue;
        }

        /// <summary>
        /// Public entry points default freeAdapter to true.
        /// </summary>
        public Boolean Run(BaseCommand baseCommand, IEnumerable<PairGuids> pairGuids, BaseParams parameters)
        {
            return Run(baseCommand, pairGuids, true, parameters);
        }

        public Boolean Run(Guid commandGuid, IEnumerable<PairGuids> pairGuids, BaseParams parameters)
        {
            // Resolves the command object from its guid through DevFactory.
            var baseCommand = DevFactory.Instance.GetCommand(commandGuid);
            return Run(baseCommand, pairGuids, parameters);
        }

        public Boolean Run(Guid commandGuid, Guid nodeGuid, BaseParams parameters)
        {
            // Wraps a single node in a one-element list; no parent guid is given.
            var pairGuids = new List<PairGuids> { new PairGuids(nodeGuid) };
            return Run(commandGuid, pairGuids, parameters);
        }

        public Boolean Run(BaseCommand baseCommand, Guid nodeGuid, BaseParams parameters)
        {
            var pairGuids = new List<PairGuids> { new PairGuids(nodeGuid) };

            return Run(baseCommand, pairGuids, parameters);
        }

        public Boolean Run(BaseCommand baseCommand, Guid nodeGuid, Guid parentGuid, BaseParams parameters)
        {
            // Same as above but the pair also carries the parent guid.
            var pairGuids = new List<PairGuids> { new PairGuids(nodeGuid, parentGuid) };

            return Run(baseCommand, pairGuids, parameters);
        }

        public Boolean Run(BaseCommand baseCommand, Guid nodeGuid, Boolean freeAdapter, BaseParams parameters)
        {
            var pairGuids = new List<PairGuids> { new PairGuids(nodeGuid) };

            return Run(baseCommand, pairGuids, freeAdapter, parameters);
        }

        public Boolean Run(BaseCommand baseCommand, Guid nodeGuid, Guid parentGuid, Boolean freeAdapter, BaseParams parameters)
        {
            var pairGuids = new List<PairGuids> { new PairGuids(nodeGuid, parentGuid) };

            return Run(baseCommand, pairGuids, freeAdapter, parameters);
        }

        /// <summary>
        /// Only BaseProgrammCommand instances carry an adapter to close; any other command is
        /// ignored.
        /// </summary>
        private static void CloseCommandAdapter(BaseCommand command)
        {
            if (!(command is BaseProgrammCommand))
                return;

            var adapterFactory = ApplicationManager.Instance.GetNetworkAdapter();
            adapterFactory.CloseAdapter(((BaseProgrammCommand) command).Adapter);
        }
    }
}
