/*
 * Locates a state vector: an optional specific address, an offset, an ID and the DataMapType of
 * its data.
 */
using Core.Common;
using Core.Programmers;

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
