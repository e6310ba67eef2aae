namespace Telvanor.GUI.Common.Utility
{
    /// <summary>
    /// Что делают с узлом, о котором спрашивают пользователя при переносе
    /// </summary>
    public enum FormAction
    {
        /// <summary>
        /// The only action a node can take in the move form.
        /// </summary>
        Move
    }
}
