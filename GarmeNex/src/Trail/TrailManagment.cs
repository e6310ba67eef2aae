/*
 * Trail management helper that keeps EmptyManagment behaviour but names the state vector type to
 * use.
 */
using Core.Managment;
using Core;

namespace GarmeNex.Trail
{
    class TrailManagment : EmptyManagment
    {
        public TrailManagment(Core.BaseCustomInfo info)
            : base(info)
        {
           
        }

        public override System.Type StateVectorType()
        {
            return typeof(global::GarmeNex.Managment.TelveniaStateVector);
        }
    }
}
