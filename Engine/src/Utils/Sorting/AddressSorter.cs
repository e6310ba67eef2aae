/*
 * Orders items by the sum of their type weight and item weight, ascending or reversed according to
 * the SortOrder given at construction; objects wrapping a tree node are compared by that node.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Core.tree;
using Core.tree.Utils;

namespace Engine.Utils.Sorting
{
    public class AddressSorter: IComparer<CustomTreeNode>, IComparer
    {
        protected readonly SortOrder _order;

        public AddressSorter(SortOrder order)
        {
            _order = order;
        }

        public static int Compare(ISorting x, ISorting y, SortOrder order)
        {
            var result = 0;

            // A null on either side, including an object that is not ISorting, compares equal.
            if (x == null || y == null)
                return result;

            var xWeight = x.GetTypeWeight() + x.GetItemWeight();
            var yWeight = y.GetTypeWeight() + y.GetItemWeight();

            if (xWeight == yWeight)
                result = 0;
            else
                result = xWeight > yWeight ? 1 : -1;

            // Any order other than Ascending, None included, reverses the result; weights 3 and 5
            // give -1 ascending and 1 otherwise.
            if (order == SortOrder.Ascending)
                return result;

            return -result;
        }

        public int Compare(object x, object y)
        {
            ISorting xCustom, yCustom;
            // Unwrapping happens only when both are wrappers; a mixed pair uses the direct
            // ISorting cast.
            if (x is IContainCustomTreeNode && y is IContainCustomTreeNode)
            {
                xCustom = ((IContainCustomTreeNode) x).GetCustomTreeNode();
                yCustom = ((IContainCustomTreeNode) y).GetCustomTreeNode();
            }
            else
            {
                xCustom = x as ISorting;
                yCustom = y as ISorting;
            }
            return Compare(xCustom, yCustom, _order);
        }

        public int Compare(CustomTreeNode x, CustomTreeNode y)
        {
            return Compare((object) x, (object) y);

        }
    }
}
