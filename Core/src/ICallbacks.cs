/*
 * WCF callback contract whose one-way operation takes a string and two byte arrays without waiting
 * for a reply.
 */
using System.ServiceModel;

namespace Core
{
    public interface ICallbacks
    {
        [OperationContract(IsOneWay = true)]
        void MyCallbackFunction(string str, byte[] nid, byte[] pid);
    }
}
