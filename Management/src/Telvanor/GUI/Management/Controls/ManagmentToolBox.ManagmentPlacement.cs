using Core.Managment;
using Core.tree;

namespace Telvanor.GUI.Management.Controls
{
    public partial class ManagmentToolBox
    {
        /// <summary>
        /// Элемент без места на панели и узел дерева, в котором хранится его место.
        /// </summary>
        private sealed partial class ManagmentPlacement
        {
            /// <summary>
            /// Both accessors return the stored references, so callers update the node's top and
            /// left in place.
            /// </summary>
            public BaseManagment GetManagment()
            {
                return _managment;
            }

            public PositionatingTreeNode GetNode()
            {
                return _node;
            }
        }
    }
}
