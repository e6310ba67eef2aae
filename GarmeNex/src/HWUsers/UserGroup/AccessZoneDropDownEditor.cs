using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Core.tree;
using Engine;
using Localization;

namespace GarmeNex.HWUsers.UserGroup
{
    /// <summary>
    /// Выбор зон доступа группы: выходы прибора с типом «зона доступа» (0x0C)
    /// </summary>
    public class AccessZoneDropDownEditor : UITypeEditor
    {
        /// <summary>
        /// Must equal the relay type CheckZones and Prog_ver1 test for, or chosen zones would be
        /// dropped or not written.
        /// </summary>
        private const byte AccessZoneRelayType = 0x0c;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var info = context == null ? null : context.Instance as Info;
            if (info == null || provider == null)
                return value;
            var service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (service == null)
                return value;

            CustomTreeNode segment = ApplicationManager.Instance.GetDataController().GetSegmentControllerNode(info.Owner.SegmentGuid);
            var list = new CheckedListBox { CheckOnClick = true, BorderStyle = BorderStyle.None };
            foreach (CustomTreeNode child in segment.Nodes)
            {
                var relay = child.Info as global::GarmeNex.Relays.Info;
                if (relay == null || relay.LocalRelayType != AccessZoneRelayType)
                    continue;
                // Items are pre-checked from the group's current zones, so closing the list
                // without changes keeps the same set.
                int index = list.Items.Add(new ZoneItem(child));
                list.SetItemChecked(index, info.AccessZones.Contains(child.Guid));
            }
            // With no access-zone relays in the segment the drop-down is not opened and the zones
            // stay as they are.
            if (list.Items.Count == 0)
                return value;

            service.DropDownControl(list);
            // The zone list is rebuilt from scratch after the drop-down closes, in item order.
            info.AccessZones.Clear();
            foreach (ZoneItem item in list.CheckedItems)
                info.AccessZones.Add(item.Node.Guid);
            // Assigning null only runs the setter's DropProgrammedForKSG; the getter then rebuilds
            // the text from AccessZones.
            info.AccessZone = null;
            return info.AccessZone;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return context != null ? UITypeEditorEditStyle.DropDown : base.GetEditStyle(context);
        }

        private class ZoneItem
        {
            public ZoneItem(CustomTreeNode node) { Node = node; }
            public CustomTreeNode Node { get; private set; }
            public override string ToString()
            {
                return string.Format(LocString.KeyToString("@+UserGroup_InfoID461"), Node.Info.Number);
            }
        }
    }
}
