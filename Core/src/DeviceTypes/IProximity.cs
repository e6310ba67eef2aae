/*
 * Counted, indexed BaseMapProximity access, plus adding WinForms tree nodes under a given parent.
 */
using System.Windows.Forms;

using Core.Programmers;

namespace Core.DeviceTypes
{
    public interface IProximity
    {
        int GetProximityCount();
        BaseMapProximity GetProximityMap(int index);
        void AddNodes(TreeNode parent);
    }
}
