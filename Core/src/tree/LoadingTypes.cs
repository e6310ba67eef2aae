/*
 * Tree load modes; Loading is the zero default.
 */
namespace Core.tree
{
    public enum LoadingTypes
    {
        Loading,
        CreateNewNode,
        FixNode
    }
}
