/*
 * A remove command that uses RelayFormRemoveVisitor with view mode 4 and reports itself visible
 * whatever nodes are selected.
 */
using System.Collections.Generic;
using Core;
using Core.Commands;
using Core.Common;
using Core.tree;
using Engine;
using Engine.Commands;
using Localization;
using GarmeNex.Commands.Remove.RemoveVisitors;

namespace GarmeNex.Commands.Remove
{
    #region Classes
    internal class RelayFormRemove : RemoveNode
    {
        #region Constructors
        public RelayFormRemove(string key)
            : base(key)
        {
        }
        #endregion

        #region Methods
        protected override RemoveVisitor GetVisitor()
        {
            return new RelayFormRemoveVisitor(GetDataController(), SilentMode);
        }
        protected override int GetViewMode()
        {
            return 4;
        }
        /// <summary>
        /// Returns true for any input, including an empty collection, so visibility never depends
        /// on the node types chosen.
        /// </summary>
        public override bool IsVisible(ICollection<PairNodes> nodes)
        {
            return true;
        }
        #endregion
    }
    #endregion
}
