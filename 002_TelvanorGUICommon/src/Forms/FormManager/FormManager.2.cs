using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Core;
using Core.Management;

namespace Telvanor.GUI.Common.Forms.FormManager
{
    public delegate void OnShow();
}
