/*
 * Property-grid editor for Razdels. When the edited object implements IAllowDenyInfo, a modal edit
 * raises the user-group configurator event for that object. The base EditValue then returns the
 * value unchanged, so the grid value itself is not replaced.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

using Core;
using Core.tree;
using Localization;
using Engine;
using Engine.Utils.TextGenerators;
using Core.Controls;
using Core.Programmers;
using Core.Attributes;
using Core.ConfigCreation;
using Localization.Attributes;
using Core.Converters;

namespace GarmeNex.Trail
{
    class editor : System.Drawing.Design.UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if ((context != null) && (provider != null) && (context.Instance is IAllowDenyInfo))
            {
                LowEventManager.Instance.ReiseConfigurator(EventType.ShowUserGroupConfigurator, context.Instance);
            }
            return base.EditValue(context, provider, value);
        }

        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                // Modal style makes the grid show a button that calls EditValue; without a context
                // the base style is used.
                return UITypeEditorEditStyle.Modal;
            }
            return base.GetEditStyle(context);
        }
    }
}
