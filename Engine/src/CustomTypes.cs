using Core;

namespace Engine
{
    /// <summary>
    /// Implemented by objects that can report their identifying Guid.
    /// </summary>
    public interface IGuid
    {
        System.Guid GetGuid();
    }
    /// <summary>
    /// Implemented by objects that can hand out their tree node for display or lookup.
    /// </summary>
    public interface IContainCustomTreeNode
    {
        Core.tree.CustomTreeNode GetCustomTreeNode();                                     // Передать CustomTreeNode 
    }

    public delegate void ShowSpeed(string value);
    
    //Событие CloseForm, вызывается при закрытии формы
    public delegate void CloseForm();

    //CHANGE PROGRESS
    // AllPosition - общий процент выполнения задачи.
    // AllDescriptio - общий текст для информации.
    // CurrentPosition - процент выполнения текущей задачи.
    // CurrentDescription - текст для информации текущей задачи. (подзадачи).
    public delegate void ChangeProgress(int allPosition, string allDescription, int currentPosition, string currentDescription);

    public enum TransactionType
    {
        None,
        Add,
        Search,
        Import,
        Delete
    }
}

namespace Engine.Controls
{
    /// <summary>
    /// The configuration change is passed as a tick count.
    /// </summary>
    public delegate void AffectConfiguration(long ticks);
    public delegate void ResetConfiguration();
    public delegate void SaveConfiguration();
}
