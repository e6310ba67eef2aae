/*
 * A parameterless void callback type for show notifications.
 */
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Core;

namespace Telvanor.GUI.Common.Forms.FormManager
{
    public delegate void OnShow();
}
