/*
 * Pairs a GuidNode's Guid with two integer weights, a type weight and an item weight, which are
 * set once in the constructor and returned unchanged through ISorting.
 */
using System;
using Core.tree.Utils;

namespace Engine.Controls.Common
{
    public class SortingNode : GuidNode, ISorting
    {
        private readonly int typeWeight;
        private readonly int itemWeight;

        public SortingNode(Guid guid, int typeWeight, int itemWeight)
            : base(guid)
        {
            this.typeWeight = typeWeight;
            this.itemWeight = itemWeight;
        }

        public int GetTypeWeight()
        {
            return typeWeight;
        }

        public int GetItemWeight()
        {
            return itemWeight;
        }
    }
}
