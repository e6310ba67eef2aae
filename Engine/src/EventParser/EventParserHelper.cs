/*
 * Static helpers for event parsers: reading a bit field from an integer, turning a relay mode
 * index into localized text, and finding partitions, relay groups and users by number within a
 * segment through the application's data controller. Each lookup returns an empty string or
 * Guid.Empty when the data controller finds nothing. Names found are wrapped with
 * EventParserUtility.NAME_FORMAT, and an empty name gives an empty string.
 */
namespace Engine.EventParser
{
    public static class EventParserHelper
    {
        /// <summary>
        /// Returns the count bits starting at bit offset, read as an unsigned number: for b = 44
        /// (101100), offset 2 and count 3, b becomes 1011, and its low three bits 011 give 3.
        /// </summary>
        public static int GetBits(int b, int offset, int count)
        {
            int res = 0;
            int pow = 1;

            b >>= (byte)offset;

            // Each pass adds the current lowest bit times its place value, then moves to the next
            // bit; a count of zero or less returns 0.
            for (int i = 0; i < count; ++i)
            {
                if ((1 & b) == 1)
                {
                    res += pow;
                }

                b >>= 1;
                pow *= 2;
            }

            return res;
        }

        public static string GetRelayModeText(int index)
        {
            switch (index)
            {
                case 0: return Localization.LocString.KeyToString("KEY_ARM");
                case 1: return Localization.LocString.KeyToString("KEY_DISARM");
                case 2: return Localization.LocString.KeyToString("KEY_ON");
                case 3: return Localization.LocString.KeyToString("KEY_OFF");
                case 4: return Localization.LocString.KeyToString("KEY_PULSE");
                case 5: return Localization.LocString.KeyToString("KEY_BLINKON");
                case 6: return Localization.LocString.KeyToString("KEY_BLINK");
                // Indexes outside 0 to 6 are shown with the reserved text, formatted with the
                // index.
                default: return string.Format(Localization.LocString.KeyToString("KEY_RESERVED"), index);
            }
        }

        public static string GetPartitionName(System.Guid segmentGuid, int partitionNumber)
        {
            var res = ApplicationManager.Instance.GetDataController().GetPartitionByPartitionNumber(segmentGuid, partitionNumber);
            if (res == null)
            {
                return string.Empty;
            }

            // A partition that exists but has no name also gives an empty string.
            return string.IsNullOrEmpty(res.Info.Name) ? string.Empty : string.Format(EventParserUtility.NAME_FORMAT, res.Info.Name);
        }

        public static System.Guid GetPartitionGuid(System.Guid segmentGuid, int partitionNumber)
        {
            var res = ApplicationManager.Instance.GetDataController().GetPartitionByPartitionNumber(segmentGuid, partitionNumber);
            return res == null ? System.Guid.Empty : res.Guid;
        }

        public static string GetRelayOutputFullName(System.Guid segmentGuid, int number)
        {
            var res = ApplicationManager.Instance.GetDataController().GetRelayGroupByNumber(segmentGuid, number);

            if (res == null)
            {
                return string.Empty;
            }

            // The text for a found relay group is built by TextDecorator from the group object.
            return Utils.TextGenerators.TextDecorator.Run(res);
        }

        public static System.Guid GetRelayOutputGuid(System.Guid segmentGuid, int number)
        {
            var res = ApplicationManager.Instance.GetDataController().GetRelayGroupByNumber(segmentGuid, number);
            return res == null ? System.Guid.Empty : res.Guid;
        }

        public static string GetUserName(System.Guid segmentGuid, int userId)
        {
            var res = ApplicationManager.Instance.GetDataController().GetUserById(null, segmentGuid, userId);

            if (res == null)
            {
                return string.Empty;
            }

            return string.IsNullOrEmpty(res.Info.Name) ? string.Empty : string.Format(EventParserUtility.NAME_FORMAT, res.Info.Name);
        }
    }
}
