/*
 * Unseal counterpart to the seal command. It uses its own icon key and calls SingleProcessCommand
 * once per selected pair, forwarding cmdParams unchanged.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using Engine;
using Microsoft.Reporting.WinForms;
using Crad.Windows.Forms;
using Crad.Windows.Forms.Actions;
using Crad.Windows.Forms.Actions.Params;
using DataManager;

namespace Commands
{
	internal class UnSealCommand : IEPCommand
	{
		public override string GetIconKey()
		{
			return TK2.UNSEAL_ICON;
		}

		public override void ProcessCommand(IEnumerable<PairGuids> items, BaseParams cmdParams)
		{
			foreach (PairGuids item in items)
			{
				// Pairs are handled in enumeration order, and only each pair's NodeGuid is used.
				SingleProcessCommand(item.NodeGuid, cmdParams);
			}
		}

		public void SingleProcessCommand(Guid nodeGuid, BaseParams cmdParams)
		{
		}
	}
}
