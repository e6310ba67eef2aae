/*
 * Runs a command identified by its Guid over PairGuids entries with BaseParams, returning a bool
 * result.
 */
using System;
using System.Collections.Generic;

using Core.Common;
using Core.Commands;
using Core.Logger;
using Core.Commands.Params;

namespace Core.Commands
{
    public interface ICommandExecutor
    {
        bool ExecuteCommand(Guid commandGuid, IEnumerable<PairGuids> pairGuids, BaseParams parameters);
    }
}
