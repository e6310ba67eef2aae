
/*
 * Gets and sets a description string for a row.
 */
namespace Core.Programmers
{
    public interface IRowDescription
    {
        string GetDescription();
        void SetDescription(string descr);
    }
}
