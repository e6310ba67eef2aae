/*
 * Server-side variant that runs commands per segment group with no monitoring control, adapter
 * handling or user dialogs. Exceptions are only logged, and false is returned.
 */
using System;
using System.Collections.Generic;
using Aga.Controls.Tree;
using BaseAdapter.Exceptions;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;

namespace Engine.Programmers
{
    public class ServerProgrammer : Programmer
    {
        /// <summary>
        /// freeAdapter is ignored. Once a group fails, the remaining groups are skipped through the
        /// short-circuit &amp;&amp;.
        /// </summary>
        protected override bool Run(BaseCommand baseCommand, IEnumerable<PairGuids> pairGuids, Boolean freeAdapter, BaseParams parameters)
        {
            var returnValue = true;

            var guids = SaveSegmentControlTreeNodes(pairGuids);

            foreach (var segment in guids)
            {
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
                baseCommand.ProcessCommand(pairGuids, parameters);
                // The chained next command reuses the outer parameters and re-enters through the
                // public Run.
                if (baseCommand.GetResult().GetState() == CommandResultState.Ok)
                    if (baseCommand.GetNextCommand() != null)
                        Run(baseCommand.GetNextCommand(), pairGuids, parameters);
            }
            catch (BaseAdapterException e)
            {
                // There is no message box here, only the log entry, so the caller learns of the
                // failure solely through the false result.
                log.Error("Wrong connect to the adapter!", e);
                return false;
            }
            catch (Exception e)
            {
                log.Error("Error when processing the command!", e);
                return false;
            }

            return true;
        }
    }
}
