using System;

namespace Core.Managment
{
    public class EmptyManagment : BaseManagment
    {
        public override object GetStatusObject()
        {
            return null;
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
