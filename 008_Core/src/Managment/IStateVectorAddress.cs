using Core.Common;
using Core.Programmers;
using Core.Devices.DeviceStates;

namespace Core.Managment
{
    public interface IStateVectorAddress
    {
        bool HaveSpecificAddress();
        IAddres GetStateVectorAddress();
        int GetStateVectorOffset();
        int GetStateVectorID();
        DataMapType GetDataMapType();
    }
}
