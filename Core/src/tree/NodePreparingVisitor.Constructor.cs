using Core.tree.TreeBuilders;

namespace Core.tree
{
    public sealed partial class NodePreparingVisitor
    {
        /// <summary>
        /// Private, so instances can only be created inside the class. CreatorSetter picks the node
        /// creator from the loading type.
        /// </summary>
        private NodePreparingVisitor(LoadingTypes type, TreeBuilder builder)
        {
            CreatorSetter(type, builder);
        }
    }
}
