/*
 * Implements BaseManagment with overrides that do nothing: no status object, no state vector type,
 * no tooltips, auto-update hidden, and Partitions as its event flags type. The constructor that
 * takes a BaseCustomInfo stores it in Info; the parameterless one leaves Info at whatever the base
 * gives it.
 */
using System;

namespace Core.Managment
{
    public class EmptyManagment : BaseManagment
    {
        public EmptyManagment()
        {
        }

        public EmptyManagment(BaseCustomInfo info)
        {
            Info = info;
        }

        public override object GetStatusObject()
        {
            return null;
        }

        public override void InitialState(object o)
        {
        }

        public override void InitialBreakState(object o)
        {
        }

        public override System.Collections.Generic.List<Core.Controls.ToolTip> ProcessToolTip()
        {
            return new System.Collections.Generic.List<Core.Controls.ToolTip>();
        }

        public override bool IsShowAutoUpdate()
        {
            return false;
        }

        public override Type StateVectorType()
        {
            return null;
        }

        public override EventFlagsType GetEventFlagsType()
        {
            return EventFlagsType.Partitions;
        }
    }
}
