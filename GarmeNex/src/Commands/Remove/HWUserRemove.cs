/*
 * A remove command whose node removal is done by HWUserRemoveVisitor, built with the command's
 * data controller and silent-mode flag, with view mode 5.
 */
using Core;
using Core.Commands;
using Core.Common;
using Core.tree;
using Core.tree.TreeBuilders;
using Engine;
using Engine.Commands;
using Localization;
using GarmeNex.Commands.Remove.RemoveVisitors;

namespace GarmeNex.Commands.Remove
{
    #region Classes
    internal class HWUserRemove : RemoveNode
    {
        #region Constructors
        public HWUserRemove(string key)
            :
            base(key)
        {
        }
        #endregion
        #region Methods
        protected override RemoveVisitor GetVisitor()
        {
            // The visitor gets the current SilentMode, which decides whether it may ask the user
            // before removing.
            return new HWUserRemoveVisitor(GetDataController(), SilentMode);
        }
        protected override int GetViewMode()
        {
            return 5;
        }
        #endregion
    }
    #endregion
}
