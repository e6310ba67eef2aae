using System;

namespace DataManager.Events
{
    /// <summary>
    /// Идентификатор узла вместе с типом узла.
    /// </summary>
    public class TypedGuid
    {
        /// <summary>
        /// Equals is not overridden, so two instances with the same id and type compare as
        /// different objects.
        /// </summary>
        public TypedGuid(Guid guid, Type type)
        {
            Guid = guid;
            Type = type;
        }

        public Guid Guid { get; private set; }

        public Type Type { get; private set; }
    }
}
