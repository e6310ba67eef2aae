/*
 * Seals each selected node in turn. For every node guid that passes PreCommandCheck, it calls
 * SwitchEncript on the current address and then reports the node as edited to the data controller.
 */
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using Engine;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;

namespace Commands
{
	internal class SealCommand : IEPCommand
	{
		public override string GetIconKey()
		{
			return TK2.SEAL_ICON;
		}

		public override void ProcessCommand(IEnumerable<PairGuids> items, BaseParams cmdParams)
		{
			foreach (PairGuids item in items)
			{
				SingleProcessCommand(item.NodeGuid, cmdParams);
			}
		}

		public void SingleProcessCommand(Guid nodeGuid, BaseParams cmdParams)
		{
			if (PreCommandCheck(nodeGuid).IsOk)
			{
				// Type 26 with subtype 2 or 3 passes false as the third SwitchEncript argument;
				// every other node passes true.
				bool isSpecialSubType = currInfo.Type == 26 && (currInfo.SubType == 2 || currInfo.SubType == 3);
				Adapter.SwitchEncript(CurrentAddres, null, !isSpecialSubType, true);
				// Runs only after SwitchEncript, and only for nodes that passed the check.
				Engine.ApplicationManager.Instance.GetDataController().NodeEdited(this, nodeGuid);
			}
		}
	}
}
