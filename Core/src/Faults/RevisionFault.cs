/*
 * Serializable data contract holding a minimum revision string and optional error text; the
 * one-argument constructor leaves CustomError null.
 */
using System.Runtime.Serialization;

namespace Core.Faults
{
    [DataContract]
    public class RevisionFault
    {
        [DataMember]
        public string CustomError;
        [DataMember]
        public string MinimumRevision;

        public RevisionFault(string revision)
        {
            this.MinimumRevision = revision;
        }
        public RevisionFault(string error, string revision)
        {
            this.CustomError = error;
            this.MinimumRevision = revision;
        }
    }
}
