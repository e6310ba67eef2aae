/*
 * A node-deleting callback that takes node and parent ids plus a silent flag, and two small
 * interfaces for tree forms.
 */
using System;
using Core.tree;
namespace Telvanor.GUI.Common.TreeEnvironment
{
    public delegate void NodeDeleter(Guid nodeId, Guid parentId, bool silent);

    /// <summary>
    /// Интерфейс позволяющий изменять вид
    /// </summary>
    public interface ITreeFormVisitor
    {
        string GetViewname();
    }

    public interface ITreeHolder
    {
        void BeginUpdate();
        void EndUpdate();
    }


}
