/*
 * Builds a SegmentEvent from a segment Guid, a number and raw bytes.
 */
using System;

namespace Core.Events
{
    public interface IHWEventParser
    {
        SegmentEvent GetEvent(Guid segmentGuid, int number, byte[] data);
    }
}
