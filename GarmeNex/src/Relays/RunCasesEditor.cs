/*
 * A modal property editor that, before the base editing runs, raises a DEVICE_INFO_SELECTED event
 * through the event manager when the edited object is an IAllowDenyInfo.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Core.Controls;

namespace GarmeNex.Relays
{
    internal class RunCasesEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context.Instance is Core.IAllowDenyInfo)
                LowEventManager.Instance.ReiseConfigurator(EventType.DEVICE_INFO_SELECTED, context.Instance);
            // UITypeEditor's base EditValue returns the value as given.
            return base.EditValue(context, provider, value);
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
