/*
 * Abstract CRC checker: it produces load, diff and diff-CRC data map lists, filters and processes
 * map lists, resets either everything or only the data, and applies the current CRC. It also
 * exposes a CRC value and a settable main CRC, each with its DataMap, flags for whether a CRC read
 * or write is needed, and BaseChecker objects keyed by int.
 */
using System.Collections.Generic;

namespace Core.Programmers
{
    public abstract class BaseCheckerCRC
    {
        public abstract List<DataMap> GetLoadDataMaps();
        public abstract List<DataMap> GetDiffCrcDataMaps();
        public abstract void Reset();
        public abstract void ResetData();
        public abstract void ApplyCurrentCRC();
        public abstract void ProcessCRC(List<DataMap> list);
        public abstract List<DataMap> FilterDataMaps(List<DataMap> list);
        public abstract List<DataMap> GetDiffDataMaps();
        public abstract int GetCRC();
        public abstract DataMap GetCRCMap();
        public abstract int GetMainCrc();
        public abstract void SetMainCrc(int newCrc);
        public abstract DataMap GetMainCrcMap();
        public abstract bool IsNeedReadCRC();
        public abstract bool IsNeedWriteCRC();
        public abstract Dictionary<int, BaseChecker> GetMaps();
    }
}
