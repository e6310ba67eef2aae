/*
 * Each converter here maps raw numeric relay setting values to localized display text. Its
 * FillModes override fills the inherited modes table, one Add per value, with each label fetched
 * through LocString.KeyToString. The byte-based converters cover switch type, normal and active
 * switch state time, and switch delay time; GroupNumberConverter is int-based. Several tables
 * share most entries, so changing one label key may mean repeating the change in a sibling class.
 */
using Core.Converters;
using Localization;

namespace GarmeNex.Relays
{
    /// <summary>
    /// Switch type choices are values 0 to 5, 7 to 12 and 31; value 6 and values 13 to 30 get no
    /// entry.
    /// </summary>
    internal class SwitchTypeConverter1 : BaseByteToStringConverter
    {
        public override void FillModes()
        {
            // Labels are resolved when FillModes runs, so they follow the localization that is
            // active at that moment.
            modes.Add(0, LocString.KeyToString("@+Relays_InfoID1070"));
            modes.Add(1, LocString.KeyToString("@+Relays_InfoID459"));
            modes.Add(2, LocString.KeyToString("@+RelayID63"));
            modes.Add(3, LocString.KeyToString("@+RelayID64"));
            modes.Add(4, LocString.KeyToString("@+BaseRelayID951"));
            modes.Add(5, LocString.KeyToString("@+BaseBSLRelayID952"));
            modes.Add(7, LocString.KeyToString("@+proxyID1142"));
            modes.Add(8, LocString.KeyToString("@+Relays_InfoID650"));
            modes.Add(9, LocString.KeyToString("@+Relays_InfoID1063"));
            modes.Add(10, LocString.KeyToString("@+Relays_InfoID309"));
            modes.Add(11, LocString.KeyToString("@+BaseRelayID437"));
            modes.Add(12, LocString.KeyToString("@+Relays_InfoID419"));
            modes.Add(31, LocString.KeyToString("@+BaseBSLRelayID672"));
        }
    }

    /// <summary>
    /// Same table as SwitchTypeConverter1 except that value 12 is left out, so shared values must
    /// be edited in both classes together.
    /// </summary>
    internal class SwitchTypeConverter2 : BaseByteToStringConverter
    {
        public override void FillModes()
        {
            modes.Add(0, LocString.KeyToString("@+Relays_InfoID1070"));
            modes.Add(1, LocString.KeyToString("@+Relays_InfoID459"));
            modes.Add(2, LocString.KeyToString("@+RelayID63"));
            modes.Add(3, LocString.KeyToString("@+RelayID64"));
            modes.Add(4, LocString.KeyToString("@+BaseRelayID951"));
            modes.Add(5, LocString.KeyToString("@+BaseBSLRelayID952"));
            modes.Add(7, LocString.KeyToString("@+proxyID1142"));
            modes.Add(8, LocString.KeyToString("@+Relays_InfoID650"));
            modes.Add(9, LocString.KeyToString("@+Relays_InfoID1063"));
            modes.Add(10, LocString.KeyToString("@+Relays_InfoID309"));
            modes.Add(11, LocString.KeyToString("@+BaseRelayID437"));
            modes.Add(31, LocString.KeyToString("@+BaseBSLRelayID672"));
        }
    }

    /// <summary>
    /// Holds only values 0 and 1; the active variant below starts with the same two keys and adds 2
    /// to 6.
    /// </summary>
    internal class NormalSwitchStateTimeConverter : BaseByteToStringConverter
    {
        public override void FillModes()
        {
            modes.Add(0, LocString.KeyToString("@+BaseBSLRelayID783"));
            modes.Add(1, LocString.KeyToString("@+BaseBSLRelayID323"));
        }
    }

    /// <summary>
    /// Extends the normal table with values 2 to 6 and keeps 0 and 1 on the same keys, so both
    /// converters show the same text for those two.
    /// </summary>
    internal class ActiveSwitchStateTimeConverter : BaseByteToStringConverter
    {
        public override void FillModes()
        {
            modes.Add(0, LocString.KeyToString("@+BaseBSLRelayID783"));
            modes.Add(1, LocString.KeyToString("@+BaseBSLRelayID323"));
            modes.Add(2, LocString.KeyToString("@+RelayID45"));
            modes.Add(3, LocString.KeyToString("@+RelayID46"));
            modes.Add(4, LocString.KeyToString("@+RelayID43"));
            modes.Add(5, LocString.KeyToString("@+RelayID44"));
            modes.Add(6, LocString.KeyToString("@+Relays_InfoID856"));
        }
    }

    /// <summary>
    /// Delay choices skip 1 to 3: the keys are 0 and then 4 to 15.
    /// </summary>
    internal class SwitchDelayTimeConverter1 : BaseByteToStringConverter
    {
        public override void FillModes()
        {
            modes.Add(0, LocString.KeyToString("@+Relays_InfoID663"));
            modes.Add(4, LocString.KeyToString("@+RelayID18"));
            modes.Add(5, LocString.KeyToString("@+Relays_InfoID134"));
            modes.Add(6, LocString.KeyToString("@+Relays_InfoID180"));
            modes.Add(7, LocString.KeyToString("@+RelayID21"));
            modes.Add(8, LocString.KeyToString("@+RelayID29"));
            modes.Add(9, LocString.KeyToString("@+BaseStreletcInfoID83"));
            modes.Add(10, LocString.KeyToString("@+Partition_InfoID107"));
            modes.Add(11, LocString.KeyToString("@+AlertID132"));
            modes.Add(12, LocString.KeyToString("@+AlertID179"));
            modes.Add(13, LocString.KeyToString("@+Partition_InfoID89"));
            modes.Add(14, LocString.KeyToString("@+RelayID28"));
            modes.Add(15, LocString.KeyToString("@+RelayID34"));
        }
    }

    /// <summary>
    /// Identical to SwitchDelayTimeConverter1 for values 4 to 15; only the label for 0 uses a
    /// different key.
    /// </summary>
    internal class SwitchDelayTimeConverter2 : BaseByteToStringConverter
    {
        public override void FillModes()
        {
            modes.Add(0, LocString.KeyToString("@+RelayID47"));
            modes.Add(4, LocString.KeyToString("@+RelayID18"));
            modes.Add(5, LocString.KeyToString("@+Relays_InfoID134"));
            modes.Add(6, LocString.KeyToString("@+Relays_InfoID180"));
            modes.Add(7, LocString.KeyToString("@+RelayID21"));
            modes.Add(8, LocString.KeyToString("@+RelayID29"));
            modes.Add(9, LocString.KeyToString("@+BaseStreletcInfoID83"));
            modes.Add(10, LocString.KeyToString("@+Partition_InfoID107"));
            modes.Add(11, LocString.KeyToString("@+AlertID132"));
            modes.Add(12, LocString.KeyToString("@+AlertID179"));
            modes.Add(13, LocString.KeyToString("@+Partition_InfoID89"));
            modes.Add(14, LocString.KeyToString("@+RelayID28"));
            modes.Add(15, LocString.KeyToString("@+RelayID34"));
        }
    }

    /// <summary>
    /// Int-based rather than byte-based, with only the two choices 1 and 2; zero and any other
    /// value have no entry.
    /// </summary>
    internal class GroupNumberConverter : BaseIntToStringConverter
    {
        public override void FillModes()
        {
            modes.Add(1, LocString.KeyToString("@+Relays_InfoID373"));
            modes.Add(2, LocString.KeyToString("@+Relays_InfoID374"));
        }
    }
}
