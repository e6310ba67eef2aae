/*
 * Replaces device firmware through HexLoaderDialog and can then reprogram the device.
 * ProcessCommand runs PreCommandCheck for each node, which sets currNode, and then
 * SingleProcessCommand, which shows the dialog for that currNode. Nodes that fail the check, or do
 * not end with an OkResult, are collected and listed together in one warning box at the end.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BaseAdapter;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.DeviceTypes;

using Engine;
using Engine.Commands;
using Engine.Utils.TextGenerators;

using Localization;

using GarmeNex.HexLoader;

using MessageBox = Core.MessageBox;

namespace GarmeNex.Commands
{
    public class LoadProgramm : BaseProgrammCommand
    {
        /// <summary>
        /// Holds the follow-up Programm command created in SingleProcessCommand when the user
        /// agrees to reprogram.
        /// </summary>
        BaseCommand nextCommand;

        public LoadProgramm(string key): base(key)
        {
        }
        public override string GetIconKey()
        {
            return "HexLoad";
        }

        public override bool IsNeedStartStop()
        {
            return true;
        }

        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            var errnodes = new List<string>();
            foreach (var pair in nodesGuid)
            {
                // The check runs with openAdapter true and foundKsg false; a failing node is
                // listed with the generic fault text and skipped.
                if (!PreCommandCheck(pair.NodeGuid, true, false).IsOk)
                {
                    errnodes.Add(string.Format(LocString.KeyToString("@+Обобщенная неисправность"), Engine.Utils.TextGenerators.TextDecorator.Run(currNode)));
                    continue;
                }
                SingleProcessCommand(pair.NodeGuid, parameters);
                // Any result other than OkResult, including the NoProcessResult set on an
                // exception, marks the node as failed.
                if (!(result is OkResult))
                    errnodes.Add(string.Format("{0}", Engine.Utils.TextGenerators.TextDecorator.Run(currNode)));
            }
            if (errnodes.Count > 0)
            {
                // The header is followed by one "- name" line per failed node, each ending in
                // CRLF.
                var text = new System.Text.StringBuilder(LocString.KeyToString("@+Ошибка смены прошивки"));
                foreach (string errnode in errnodes)
                    text.Append(string.Format("- {0}\r\n", errnode));
                MessageBox.Show(text.ToString(), LocStrings.Localization.User_InfoID329.LocKey(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        public void SingleProcessCommand(Guid nodeGuid, BaseParams parameters)
        {
            try
            {
                // The dialog works on currNode, set by the preceding PreCommandCheck, while
                // nodeGuid only goes to the follow-up Programm command.
                using (var dialog = new HexLoaderDialog(currNode, nf))
                {
                    var dialogResult = dialog.ShowDialog();
                    // Cancel counts as success only when dialog.GetResult() is true; any other
                    // dialog result is treated as a completed load.
                    if (dialogResult == DialogResult.Cancel)
                    {
                        if (dialog.GetResult())
                            result = new OkResult();
                    }
                    else
                    {
                        // After a load, the programmed state is dropped and the device is flagged
                        // as needing its address set, whether or not the user accepts
                        // reprogramming.
                        CurrNode.DropProgrammed();
                        ((LonDevice)CurrNode.Info).IsNeedSetAddress = true;

                        if (
                            MessageBox.Show(LocStrings.Localization.LoadProgrammID947.LocKey(),
                                            LocStrings.Localization.User_InfoID329.LocKey(), MessageBoxButtons.YesNo,
                                            MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            nextCommand = new Programm(LocStrings.Localization.LoadProgrammID945.LocKey());
                            // BoolParams is true when the loaded device is not the segment
                            // controller (CurrNode differs from KsNode).
                            nextCommand.ProcessCommand(nodeGuid, new BoolParams(!(CurrNode == KsNode)));
                        }

                        result = new OkResult();
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, whether from the dialog or the follow-up Programm command,
                // becomes NoProcessResult.
                result = new NoProcessResult();
            }
        }

        public override BaseCommand GetNextCommand()
        {
            // Returns null, so nextCommand is not chained here; the follow-up Programm command has
            // already run inside SingleProcessCommand.
            return null;
        }
    }
}
