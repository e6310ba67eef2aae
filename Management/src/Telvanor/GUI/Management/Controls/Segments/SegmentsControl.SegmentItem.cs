using System;

namespace Telvanor.GUI.Management.Controls.Segments
{
    public partial class SegmentsControl
    {
        /// <summary>
        /// Сегмент в списке: его Guid, подпись и номер (порядок в списке); равенство — по Guid.
        /// </summary>
        private sealed partial class SegmentItem
        {
            public SegmentItem(Guid segmentGuid, string text, int index)
            {
                _segmentGuid = segmentGuid;
                _text = text;
                _index = index;
            }

            public string GetText()
            {
                return _text;
            }

            public Guid GetGuid()
            {
                return _segmentGuid;
            }

            public int GetIndex()
            {
                return _index;
            }

            /// <summary>
            /// Only the Guid decides equality, so two items with different text or index but the
            /// same Guid are equal.
            /// </summary>
            private bool Equals(SegmentItem other)
            {
                return other._segmentGuid == _segmentGuid;
            }
        }
    }
}
