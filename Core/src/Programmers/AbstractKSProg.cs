/*
 * Programmer base that adds a two-way mapping between integer IDs and Guids, also exposed as a
 * dictionary.
 */
using System;
using System.Collections.Generic;

namespace Core.Programmers
{
    public abstract class AbstractKSProg : BaseProgrammer
    {
        public abstract Guid GetGuidFromID(int id);
        public abstract void SetGuidFromID(int id, Guid guid);
        public abstract Dictionary<int, Guid> GetDictionaryGuidFromID();
    }
}
