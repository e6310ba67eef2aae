/*
 * Supplies a type weight and an item weight for ordering.
 */
namespace Core.tree.Utils
{
    public interface ISorting
    {
        int GetTypeWeight();
        int GetItemWeight();
    }
}
