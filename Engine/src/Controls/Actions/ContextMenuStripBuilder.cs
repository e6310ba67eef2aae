/*
 * Copies a tree of node menu items into new ToolStripMenuItemAdv items for a context menu.
 * CreateToolStripButton copies the top item's text, image, click handler and enabled state. It
 * adds shortcut keys and a tooltip when the item is an IContextMenuStripItem. It then calls
 * _addChildToItems, which copies the children recursively. Children marked as numerators become
 * ToolStripNumerator items instead.
 */
using System.Linq;
using System.Windows.Forms;
using Engine.Controls.Menu;

namespace Engine.Controls.Actions
{
    static public class ContextMenuStripBuilder
    {
        #region Methods (2)

        // Private Methods (1) 

        static void _addChildToItems(ToolStripDropDownItem node, ToolStripDropDownItem item)
        {
            // Children that are not NodeDropDownItem are skipped, and if the parent node is not an
            // IContextMenuStripItem, every child is skipped.
            foreach (ToolStripDropDownItem child in node.DropDownItems.OfType<ToolStripDropDownItem>())
            {
                if (!(node is IContextMenuStripItem))
                    continue;
                NodeDropDownItem itemChild = child as NodeDropDownItem;
                if (itemChild == null)
                    continue;

                if (!itemChild.Numerator)
                {
                    ToolStripMenuItemAdv childItem = new ToolStripMenuItemAdv(child.Text, child.Image, itemChild.OnClick);
                    childItem.Enabled = itemChild.Enabled;
                    childItem.ToolTipText = itemChild.ToolTipText;
                    item.DropDownItems.Add(childItem);

                    _addChildToItems(child, childItem);
                    continue;
                }

                // There is no recursive call here, so a numerator's own children are not copied.
                ToolStripItem item2 = new ToolStripNumerator(child.Text, child.Image, itemChild.OnClick, 1, itemChild.NumeratorCount);
                item2.ToolTipText = child.ToolTipText;
                item.DropDownItems.Add(item2);
            }
        }

        // Public Methods (1) 

        static public ToolStripItem CreateToolStripButton(ToolStripItem item)
        {
            // The item must be a NodeDropDownItem, because the cast throws otherwise; the copy's
            // click runs the source item's OnClick.
            ToolStripMenuItemAdv result = new ToolStripMenuItemAdv(item.Text, item.Image, ((NodeDropDownItem)item).OnClick);
            result.Enabled = item.Enabled;
            IContextMenuStripItem itemType = item as IContextMenuStripItem;
            if (itemType != null)
            {
                result.ShowShortcutKeys = true;
                result.ShortcutKeys = itemType.GetShortcutKeys();
                result.ToolTipText = item.ToolTipText;
            }
            ToolStripDropDownItem node = item as ToolStripDropDownItem;
            if (node != null)
                _addChildToItems(node, result);

            return result;
        }

        #endregion


    }
}
