/*
 * Turns a command's tool strip item into a toolbar item. A command with sub-items becomes an
 * image-only drop-down button whose menu is rebuilt recursively from the command's items; a
 * command without sub-items becomes a plain image button. Each created item is wired to its source
 * NodeDropDownItem's OnClick, so clicking it runs the original command.
 */
using System.Windows.Forms;
using Core.tree;
using Engine.Controls.Actions;
using Engine.Controls.Menu;

namespace Engine.Commands.Managment
{
    static class ManagementCommandUIUtils
    {
        /// <summary>
        /// Copies source's sub-items under target, depth first. Copying happens only when source
        /// itself implements IToolStripItem, and sub-items that are not NodeDropDownItem are
        /// skipped.
        /// </summary>
        private static void FillMenu( ToolStripDropDownItem source, ToolStripDropDownItem target )
        {
            foreach ( ToolStripDropDownItem t in source.DropDownItems )
            {
                if (!(source is IToolStripItem ))
                    continue;
                NodeDropDownItem item = t as NodeDropDownItem;
                if ( item == null )
                    continue;
                // A numerator item becomes a ToolStripNumerator ranging from 1 to NumeratorCount,
                // and its own sub-items are not copied. Any other item becomes a menu entry, and
                // its children are copied by recursing into it.
                bool numerator = item.Numerator;
                if ( !numerator )
                {
                    ToolStripDropDownItem button = new ToolStripMenuItemAdv( t.Text, t.Image, new System.EventHandler(item.OnClick));
                    button.Enabled = item.Enabled;
                    target.DropDownItems.Add( button );
                    FillMenu( t, button );
                }
                else
                {
                    ToolStripItem numeratorItem = new ToolStripNumerator(t.Text, t.Image, new System.EventHandler(item.OnClick), 1, item.NumeratorCount);
                    numeratorItem.Enabled = item.Enabled;
                    numeratorItem.ToolTipText = item.ToolTipText;
                    target.DropDownItems.Add( numeratorItem );
                }
            }
        }

        /// <summary>
        /// The command must be a NodeDropDownItem, because both branches cast it to reach OnClick.
        /// </summary>
        public static ToolStripItem CreateToolStripButton( ToolStripDropDownItem toolStripCommand )
        {
            if ( toolStripCommand.DropDownItems.Count > 0 )
            {
                var dropDown = new ToolStripDropDownButtonAdv(toolStripCommand.Text, toolStripCommand.Image, ( (NodeDropDownItem)toolStripCommand ).OnClick){
                    DisplayStyle = ToolStripItemDisplayStyle.Image
                };
                FillMenu( toolStripCommand, dropDown );
                return dropDown;
            }
            var btn = new ToolStripButton(toolStripCommand.Text, toolStripCommand.Image, ((NodeDropDownItem) toolStripCommand).OnClick)
            {
                Enabled = toolStripCommand.Enabled,
                ToolTipText = toolStripCommand.ToolTipText,
                DisplayStyle = ToolStripItemDisplayStyle.Image
            };
            return btn;
        }
    }
}
