/*
 * Form that hosts an IConfiguratorControl bound to an instance and can be shown and closed.
 */
using Core.Commands;
using Core.tree;
using Core.Events;
using Core.Managment;

namespace Core.Controls
{
    public interface IConfiguratorForm
    {
        void InsertControl(IConfiguratorControl value, object instance);
        void ShowForm();
        void CloseForm();
    }
}
