using System.Windows.Forms;
using BaseAdapter;
using Core;
using Core.tree;
using Localization;

namespace GarmeNex.HexLoader
{
    /// <summary>
    /// Окно мастера загрузки программы в прибор: адаптер и адрес берутся у сегмента узла
    /// </summary>
    public class HexLoaderDialog : System.Windows.Forms.Form
    {
        private readonly StatePanelWidget widget;

        public HexLoaderDialog(DeviceTreeNode node, BaseAdapterFactory nf)
        {
            widget = new StatePanelWidget { Dock = DockStyle.Fill };
            widget.SetAdapterFactory(nf);
            widget.CurrNode = node;
            widget.DeviceName = Engine.Utils.TextGenerators.TextDecorator.Run(node);
            // The device address comes from the node's own device info, while the adapter is
            // looked up by the node's segment GUID.
            widget.SetAddres(node.GetDeviceInfo().Addres);
            widget.SetAdapter(Engine.ApplicationManager.Instance.GetAdapter(node.SegmentGuid));
            Text = LocString.KeyToString("@+LoaderID745");
            ClientSize = widget.Size;
            Controls.Add(widget);
            // Esc closes the dialog through the widget's cancel button.
            CancelButton = widget.CancelButton;
        }

        /// <summary>
        /// Returns the outcome the wizard panels stored in the widget.
        /// </summary>
        public bool GetResult()
        {
            return widget.GetResult();
        }
    }
}
