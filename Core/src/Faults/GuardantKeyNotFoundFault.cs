/*
 * Serializable data contract carrying one error message, set by the constructor and exposed as
 * CustomError.
 */
using System.Runtime.Serialization;

namespace Core.Faults
{
    [DataContract]
    public class GuardantKeyNotFoundFault
    {
        [DataMember]
        public string CustomError;

        public GuardantKeyNotFoundFault(string error)
        {
            this.CustomError = error;            
        }
    }
}
