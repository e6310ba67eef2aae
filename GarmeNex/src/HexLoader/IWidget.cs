/*
 * Contract for the host of such a flow. It holds the adapter, its address, the adapter tree node,
 * the adapter factory and a boolean result. It also reports the current node and the device name,
 * and moves Next or Back.
 */
using Core.tree;
using Core;

namespace GarmeNex.HexLoader
{
    public interface IWidget
    {
        IAdapter GetAdapter();

        IAddres GetAddres();

        CustomTreeNode GetAdapterNode();

        CustomTreeNode GetCurrentNode();

        BaseAdapterFactory GetAdapterFactory();

        void SetAdapterFactory(BaseAdapterFactory nf);

        void SetAdapter(IAdapter adapter);

        void SetAdapterNode(CustomTreeNode node);

        void SetAddres(IAddres addres);

        void Next();

        void Back();

        void SetResult(bool result);

        bool GetResult();

        string GetDeviceName();
    }
}
