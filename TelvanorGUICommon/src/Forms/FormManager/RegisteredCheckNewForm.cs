/*
 * Form base that records, per layout, whether defaults were applied for it, as a boolean user
 * parameter. IsNewForm is true only for layouts the subclass lists that are not yet flagged, and
 * AfterSetDefaultLayout sets the flag.
 */
using System;
using System.Collections.Generic;
using Telvanor.Configuration;

namespace Telvanor.GUI.Common.Forms.FormManager
{
    public abstract class RegisteredCheckNewForm : RegisteredForm
    {
        protected abstract ICollection<FormLayout> GetContainsLayouts();

        string GetLayoutParamName(FormLayout layout)
        {
            // Uses the simple type name. For example, type X with layout Monitoring gives
            // X_Monitoring_IsDefault.
            return string.Format("{0}_{1}_IsDefault", GetType().Name, layout);
        }

        public override bool IsNewForm(FormLayout layout)
        {
            if (!GetContainsLayouts().Contains(layout))
                return false;

            return !Configuration.Configuration.Instance.GetBoolParameter(GetLayoutParamName(layout), false);
        }

        public override void AfterSetDefaultLayout(FormLayout layout)
        {
            Configuration.Configuration.Instance.SetUserParameter(GetLayoutParamName(layout), true);
            base.AfterSetDefaultLayout(layout);
        }
    }
}
