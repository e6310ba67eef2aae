/*
 * Declares a tool-strip item contract with a readable and writable name.
 */
namespace Engine.Controls.Actions
{
    public interface IToolStripItem
    {
        string ToolStripName { set; get; }
    }
}
