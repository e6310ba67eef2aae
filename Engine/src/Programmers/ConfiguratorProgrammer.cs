/*
 * Runs commands per segment group. For start/stop commands, it stops monitoring of the
 * controller's segment before processing and starts it again afterwards. Failures are logged and
 * shown in a WinForms message box, and the adapter is not closed. freeAdapter plays no part.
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
using Core.tree;
using Localization;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Engine.Programmers
{
    public class ConfiguratorProgrammer : Programmer
    {
        protected override bool Run(BaseCommand baseCommand, IEnumerable<PairGuids> pairGuids, Boolean freeAdapter, BaseParams parameters)
        {
            var returnValue = true;

            var guids = SaveSegmentControlTreeNodes(pairGuids);
            foreach (var segment in guids)
            {
                // Always passes false for freeAdapter. A failed group stops later groups through
                // the short-circuit &&.
                returnValue = returnValue && RunInSegment(segment.Key, baseCommand, segment.Value, false, parameters);
            }

            if (baseCommand.GetResult() is NoProcessResult)
                returnValue = false;

            return returnValue;
        }

        protected override bool RunInSegment(Guid ksgGuid, BaseCommand baseCommand, List<PairGuids> pairGuids, Boolean freeAdapter, BaseParams parameters)
        {
            try
            {
                // The Guid.Empty group has no controller node, so monitoring is not touched for
                // it.
                if (baseCommand.IsNeedStartStop() && Guid.Empty != ksgGuid)
                {
                    var ksgSegmentGuid = ApplicationManager.Instance.GetDataController().GetNode(this, ksgGuid).SegmentGuid;
                    ApplicationManager.Instance.MonitoringManagerFactory.GetMonitoringManager().StopMonitoring(ksgSegmentGuid);
                }
                baseCommand.ProcessCommand(pairGuids, parameters);
                if (baseCommand.GetResult().GetState() == CommandResultState.Ok)
                    if (baseCommand.GetNextCommand() != null)
                        Run(baseCommand.GetNextCommand(), pairGuids, parameters);
            }
            catch (BaseAdapterException e)
            {
                MessageBox.Show(LocString.KeyToString("M_ERROR_READ"), LocString.KeyToString("MC_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                log.Error("Wrong connect to the adapter!", e);
                return false;
            }
            catch (Exception e)
            {
                log.Error("Error when processing the command!", e);
                MessageBox.Show(LocString.KeyToString("M_ERROR_COMMON"), LocString.KeyToString("MC_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                // Runs after the catch blocks too, so monitoring is restarted even when processing
                // failed or a StopMonitoring call threw.
                if (baseCommand.IsNeedStartStop() && Guid.Empty != ksgGuid)
                {
                    var ksgSegmentGuid = ApplicationManager.Instance.GetDataController().GetNode(this, ksgGuid).SegmentGuid;

                    try
                    {
                        ApplicationManager.Instance.MonitoringManagerFactory.GetMonitoringManager().StartMonitoring(ksgSegmentGuid);
                    }
                    catch (Exception e)
            	    {
                        // Logging instead of rethrowing keeps a StartMonitoring failure from
                        // replacing the method's return value.
                        log.Error("Exception on StartMonitoring", e);
                    }
                }
            }

            return true;
        }
    }
}
