/*
 * Declares lookups that map a device key to a normal or a large image key.
 */
using System.Windows.Forms;
using Core.tree;
namespace Engine.Utils.IconManager
{
    public interface IIconManager
    {
        string GetImageKey(string deviceKey);
        string GetBigImageKey(string deviceKey);
    }
}
