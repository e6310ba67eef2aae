using Core.Managment;

namespace GarmeNex.Relays
{
    /// <summary>
    /// Управление выходом МШС4: состояние выхода (RelayStateVector) и события групп выходов
    /// </summary>
    class TelveNiaRelayGroupManagment : EmptyManagment
    {
        public TelveNiaRelayGroupManagment(Core.BaseCustomInfo info)
            : base(info)
        {
        }

        /// <summary>
        /// State vectors for this relay are decoded as RelayStateVector, and its events use the
        /// RelayGroups flag set.
        /// </summary>
        public override System.Type StateVectorType()
        {
            return typeof(global::GarmeNex.Managment.RelayStateVector);
        }

        public override EventFlagsType GetEventFlagsType()
        {
            return EventFlagsType.RelayGroups;
        }
    }
}
