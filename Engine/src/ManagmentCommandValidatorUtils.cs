/*
 * Filters the partition groups a management command is about to act on. It keeps only groups that
 * pass the programming or break checks and warns the user in a modal message box about each
 * rejection. Each pair's group node is looked up through the data controller, and its partitions
 * are fetched by group guid. A per-group verdict then decides whether the pair goes into the
 * returned list. The break and programmed-partition lists are cleared for every group, while the
 * list of programmed groups builds up across the whole call.
 */
using System.Collections.Generic;
using Core;
using Core.Common;
using Core.tree;
using Localization;
using System.Windows.Forms;
using System.Text;
using Engine.Commands.Managment;
using MessageBox = Core.MessageBox;

namespace Engine
{
    static class ManagmentCommandValidatorUtils
    {
        /// <summary>
        /// Returns the surviving pairs in input order. A pair is left out when its node cannot be
        /// found, when the group itself is programmed, or when one of its partitions fails a check.
        /// With checkProgramingSection set, partitions are checked only for breaks; otherwise they
        /// are checked only for programmed content.
        /// </summary>
        internal static ICollection<PairGuids> PreCommandCheck( IEnumerable<PairGuids> nodesGuids, bool checkProgramingSection )
        {
            var dataController = ApplicationManager.Instance.GetDataController();
            List<CustomTreeNode> nodesWithBreaks = new List<CustomTreeNode>();
            List<CustomTreeNode> nodesWithProgram = new List<CustomTreeNode>();
            List<CustomTreeNode> programedParts = new List<CustomTreeNode>();
            List<PairGuids> retVal = new List<PairGuids>();
            foreach ( var pair in nodesGuids )
            {
                CustomTreeNode group = dataController.GetNode( null, pair.NodeGuid );
                if ( group == null )
                    continue;
                // A programmed group is rejected before its partitions are examined.
                // nodesWithProgram is never cleared, so the message shown here lists every
                // programmed group found so far in this call.
                if ( group.CheckForProgrammed() )
                {
                    nodesWithProgram.Add( group );
                    ShowProgrammedNodes( nodesWithProgram );
                    continue;
                }

                bool add = true,
                    @break = false;
                nodesWithBreaks.Clear();
                programedParts.Clear();
                IEnumerable<CustomTreeNode> partitions = dataController.GetPartitionsByPartitionGroup( group.Guid );
                foreach ( var part in partitions )
                {
                    if ( checkProgramingSection )
                    {
                        // Break records the partition and rejects the group but keeps scanning.
                        // BreakAndCancel stops the scan and drops the group with no message from
                        // this method. Any other result moves on to the next partition, so in this
                        // mode the programmed check below is never reached.
                        var resultOfBreakCheck = part.CheckForBreak();
                        if ( resultOfBreakCheck == CheckForBreakResult.Break )
                        {
                            nodesWithBreaks.Add( part );
                            add = false;
                        }
                        if ( resultOfBreakCheck != CheckForBreakResult.BreakAndCancel )
                            continue;
                        @break = true;
                        break;
                    }
                    if ( part.CheckForProgrammed() )
                    {
                        programedParts.Add( part );
                        add = false;
                    }
                }
                // Cancelled groups are neither returned nor reported.
                if ( @break )
                    continue;
                if ( add )
                    retVal.Add( pair );
                // A break warning ends handling of the group, so the programmed-partition message
                // and the later programmed-group message are not shown for it.
                if ( nodesWithBreaks.Count > 0 )
                {
                    StringBuilder builder = new StringBuilder();
                    foreach ( CustomTreeNode empty in nodesWithBreaks )
                        builder.AppendLine( string.Format( LocString.KeyToString( "UI_ChildrenIn" ), empty.Info.Number ) );
                    MessageBox.Show(
                        string.Format( LocString.KeyToString( "UI_GroupContainsZonesWithBreaksTooltip" ), group.Info.Number,
                            builder ), LocString.KeyToString( "UI_Warning" ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
                    continue;
                }
                if ( programedParts.Count > 0 )
                {
                    StringBuilder builder = new StringBuilder();
                    foreach ( CustomTreeNode custom in programedParts )
                        builder.AppendLine( string.Format( LocString.KeyToString( "UI_ChildrenIn" ), custom.Info.Number ) );
                    MessageBox.Show(
                        string.Format( LocString.KeyToString( "UI_ProgramingSectionNotEmpty" ), group.Info.Number, builder ),
                        LocString.KeyToString( "UI_Warning" ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
                }
                // If any programmed group was seen earlier in the call, its accumulated list is
                // shown again here, once for each group that reaches this point.
                ShowProgrammedNodes( nodesWithProgram );
            }
            return retVal;
        }

        /// <summary>
        /// An empty list shows nothing; otherwise a single warning lists each node's number on its
        /// own line.
        /// </summary>
        private static void ShowProgrammedNodes( List<CustomTreeNode> nodesWithProgram )
        {
            if ( nodesWithProgram.Count > 0 )
            {
                StringBuilder builder = new StringBuilder();
                foreach ( CustomTreeNode custom in nodesWithProgram )
                    builder.AppendLine( string.Format( LocString.KeyToString( "UI_ChildrenIn" ), custom.Info.Number ) );
                MessageBox.Show( string.Format( LocString.KeyToString( "UI_ProgramingSectionNotEmpty1" ), builder ),
                    LocString.KeyToString( "UI_Warning" ), MessageBoxButtons.OK, MessageBoxIcon.Hand );
            }
        }
    }
}
