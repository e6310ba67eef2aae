/*
 * Supplies the value-to-caption tables behind the drop-down editors for switch settings. Each
 * converter fills the inherited modes collection with numeric keys and localized captions. The
 * access converter can also rebuild its list from the switch relays found under the edited item's
 * owner.
 */
using System.Windows.Forms;
using Core;
using Core.tree;
using Core.Converters;
using Localization;
using GarmeNex.Relays;
namespace GarmeNex {
    /// <summary>
    /// Partition numbers 0 to 6: key 0 gets a localized caption, and keys 1 to 6 show their own
    /// digits.
    /// </summary>
    internal class SwitchPartitionNumberConverter : BaseIntToStringConverter {
        public override void FillModes() {
            modes.Add(0, LocString.KeyToString("@+Нет"));
            modes.Add(1, "1");
            modes.Add(2, "2");
            modes.Add(3, "3");
            modes.Add(4, "4");
            modes.Add(5, "5");
            modes.Add(6, "6");
        }
        }
    /// <summary>
    /// Key 1 is not listed, so only the values 0, 2 and 3 have captions.
    /// </summary>
    internal class SwitchRedModeConverter : BaseByteToStringConverter {
        public override void FillModes() {
            modes.Add(0, LocString.KeyToString("@+Relays_InfoID1070"));
            modes.Add(2, LocString.KeyToString("@+KS_InfoID277"));
            modes.Add(3, LocString.KeyToString("@+KS_InfoID278"));
        }
    }
    internal class SwitchAccessConverter : BaseByteToStringConverter {
        public override void FillModes() {
            modes.Add(0, LocString.KeyToString("@+Нет"));
            modes.Add(1, LocString.KeyToString("@+KS_InfoID462"));
            modes.Add(2, LocString.KeyToString("@+KS_InfoID463"));
        }
        /// <summary>
        /// Replaces the fixed list only when info is an Info; for any other info it returns early
        /// and leaves the entries as they were. Key 0 is added again first. Then each node under
        /// info.Owner whose relay type is Switch adds one entry, keyed by its number cast to byte
        /// and captioned with that number formatted in. For example, switch 4 becomes key 4.
        /// </summary>
        public override void FillModes(BaseCustomInfo info) {
            var telveniaItem = info as Info;
            if (telveniaItem == null) { return; }
            modes.Clear();
            modes.Add(0, LocString.KeyToString("@+Нет"));
            foreach (CustomTreeNode node in info.Owner.Nodes) {
                var item = node.Info as Relays.Info;
                if (item != null && item.LocalRelayType == (int)SwitchTypes.Switch) {
                    modes.Add((byte)item.Number, string.Format(LocString.KeyToString("@+KS_InfoID460"), item.Number));
                }
            }
        }
    }

}
