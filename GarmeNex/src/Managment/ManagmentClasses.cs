/*
 * Decodes raw status byte arrays into flags, a comma-separated localized description and a display
 * color. RelayStateVector reads fixed bits of the first two bytes. Its relay-activation flag
 * compares the relay-state nibble with the normal mode of the tree node found by the stored guid.
 * ExtingushersRelayStateVector reuses that decoding and changes only one caption.
 * TelveniaStateVector reads one bit per byte, chosen by its node's number, and looks up the
 * guard-delay status of the node's partition to decide how an alarm is worded and colored.
 */
using System;
using System.Drawing;
using Core;
using Core.Commands;
using Core.Managment;
using Core.tree;
using Engine;
using Localization;
namespace GarmeNex.Managment {
    /// <summary>
    /// Byte 0 holds eight condition flags, one per bit. Byte 1 holds the relay state in its low
    /// four bits and the two check flags in bits 4 and 5.
    /// </summary>
    public class RelayStateVector : BaseStateVector {

        /// <summary>
        /// Set only by the two-argument constructor; RelayActivation uses it to find the tree node
        /// whose normal mode it compares against.
        /// </summary>
        protected Guid nodeGuid;
        public RelayStateVector(byte[] array) : base(array) {
        }
        public RelayStateVector(byte[] array, Guid nodeGuid) : base(array) {
            this.nodeGuid = nodeGuid;
        }
        // Дверь Открыта
        public bool DoorOpen { get { return (data[0] & 0x01) > 0; } }
        // Неисправность основного источника питания
        public bool MainPowerError { get { return (data[0] & 0x02) > 0; } }
        // Неисправность резервного источника питания
        public bool ReservPowerError { get { return (data[0] & 0x04) > 0; } }
        // Взлом
        public bool Brake { get { return (data[0] & 0x08) > 0; } }
        // Пожар
        public bool Fire { get { return (data[0] & 0x10) > 0; } }
        // Неисправность
        public bool Bug { get { return (data[0] & 0x20) > 0; } }
        // Замена
        public bool Replacement { get { return (data[0] & 0x40) > 0; } }
        // Ошибка
        public bool Offline { get { return (data[0] & 0x80) > 0; } }
        // Автоматическая проверка
        public bool AutomaticCheck { get { return (data[1] & 0x10) > 0; } }
        // Ручная проверка
        public bool ManualCheck { get { return (data[1] & 0x20) > 0; } }
        // Состояние реле
        private byte RelayState { get { return (byte)(data[1] & 0x0F); } }
        // Срабатывание реле
        public bool RelayActivation {
            // Looks the node up on every read, so the result follows the current configuration
            // rather than a cached value. The result is true only when the node's info implements
            // IContainRelayNormalMode and its normal mode differs from the low nibble of byte 1.
            // For example, with normal mode 0 and byte 1 = 0x21, the state is 1, so the relay
            // counts as activated. Info without that interface gives false.
            get {
                DataController dataController = ApplicationManager.Instance.GetDataController();
                CustomTreeNode node = dataController.GetNode(this, nodeGuid);
                var norelableItem = node.Info as IContainRelayNormalMode;
                if (norelableItem == null) { return false; }
                if (norelableItem.GetRelayNormalMode() != RelayState) { return true; }
                return false;
            }
        }

        /// <summary>
        /// Appends each set condition's caption plus ", " in a fixed order, then drops the last two
        /// characters. DoorOpen plus Offline gives two captions joined by one separator; no set
        /// flag gives an empty string. Reading RelayActivation here costs a tree lookup on each
        /// call.
        /// </summary>
        public override string ToString() {
            var ret = "";
            if (DoorOpen) { ret += LocString.KeyToString("@+IntegralStateVectorID306") + ", "; }
            if (Replacement) { ret += LocString.KeyToString("@+BslChildStateVectorID865") + ", "; }
            if (Offline) { ret += LocString.KeyToString("@+IntegralStateVectorID789") + ", "; }
            if (Bug) { ret += LocString.KeyToString("@+Relays_InfoID652") + ", "; }
            if (MainPowerError) { ret += LocString.KeyToString("@+IntegralStateVectorID653") + ", "; }
            if (ReservPowerError) { ret += LocString.KeyToString("@+BslChildStateVectorID654") + ", "; }
            if (AutomaticCheck) { ret += LocString.KeyToString("@+LonPartition_InfoID264") + ", "; }
            if (ManualCheck) { ret += LocString.KeyToString("@+BslChildStateVectorID1016") + ", "; }
            if (Brake) { ret += LocString.KeyToString("@+ExtinguisherZoneManagmentID1158") + ", "; }
            if (RelayActivation) { ret += LocString.KeyToString("@+ExtinguisherZoneManagmentID270") + ", "; }
            if (ret != "") { ret = ret.Remove(ret.Length - 2); }
            return ret;
        }
        /// <summary>
        /// The first matching check wins. Brake gives the warning color ahead of every fault, and
        /// the remaining faults all give the disrepair color. The check flags and relay activation
        /// do not change the color.
        /// </summary>
        public override Color ToColor() {
            if (Brake) { return ManagmentUtils.GetBrushByConditions(ManagmentItemCondition.Warning); }
            if (Bug) { return ManagmentUtils.GetBrushByConditions(ManagmentItemCondition.Disrepairs); }
            if (DoorOpen) { return ManagmentUtils.GetBrushByConditions(ManagmentItemCondition.Disrepairs); }
            if (Replacement) { return ManagmentUtils.GetBrushByConditions(ManagmentItemCondition.Disrepairs); }
            if (MainPowerError) { return ManagmentUtils.GetBrushByConditions(ManagmentItemCondition.Disrepairs); }
            if (Offline) { return ManagmentUtils.GetBrushByConditions(ManagmentItemCondition.Disrepairs); }
            if (ReservPowerError) { return ManagmentUtils.GetBrushByConditions(ManagmentItemCondition.Disrepairs); }
            return Color.Black; // НО, срабатывание
        }
    }

    /// <summary>
    /// Decodes bytes exactly like RelayStateVector and keeps its color rules; only the caption for
    /// a manual check comes from a different localization key.
    /// </summary>
    public class ExtingushersRelayStateVector : RelayStateVector {
        public ExtingushersRelayStateVector(byte[] array) : base(array) {
        }
        public ExtingushersRelayStateVector(byte[] array, Guid nodeGuid) : base(array, nodeGuid) {
        }
        public override string ToString() {
            string ret = "";
            if (DoorOpen) { ret += LocString.KeyToString("@+IntegralStateVectorID306") + ", "; }
            if (Replacement) { ret += LocString.KeyToString("@+BslChildStateVectorID865") + ", "; }
            if (Offline) { ret += LocString.KeyToString("@+IntegralStateVectorID789") + ", "; }
            if (Bug) { ret += LocString.KeyToString("@+Relays_InfoID652") + ", "; }
            if (MainPowerError) { ret += LocString.KeyToString("@+IntegralStateVectorID653") + ", "; }
            if (ReservPowerError) { ret += LocString.KeyToString("@+BslChildStateVectorID654") + ", "; }
            if (AutomaticCheck) { ret += LocString.KeyToString("@+LonPartition_InfoID264") + ", "; }
            if (ManualCheck) { ret += LocString.KeyToString("@+ExtinguisherZoneManagmentID285") + ", "; }
            if (Brake) { ret += LocString.KeyToString("@+ExtinguisherZoneManagmentID1158") + ", "; }
            if (RelayActivation) { ret += LocString.KeyToString("@+ExtinguisherZoneManagmentID270") + ", "; }
            if (ret != "") { ret = ret.Remove(ret.Length - 2); }
            return ret;
        }
    }

    /// <summary>
    /// Each of bytes 0 to 3 is a bit mask with one bit per loop, and this object reads only the bit
    /// that belongs to its own node.
    /// </summary>
    public class TelveniaStateVector : BaseStateVector {
        private readonly Guid nodeGuid;
        private readonly int trailNumber;
        /// <summary>
        /// Field initializers run before the constructor body, so the controller is already
        /// available for the node lookup there.
        /// </summary>
        private readonly DataController dataController = ApplicationManager.Instance.GetDataController();
        public TelveniaStateVector(byte[] array, Guid nodeGuid) : base(array) {
            this.nodeGuid = nodeGuid;
            CustomTreeNode node = dataController.GetNode(this, nodeGuid);
            // Node numbers start at 1 while bits start at 0: node 3 gives trailNumber 2, so every
            // flag tests the mask 0x04. The node must be found here, since its Number is read
            // directly.
            trailNumber = node.Info.Number - 1;
        }
        public bool Alarm { get { return (data[0] & (0x01 << trailNumber)) > 0; } } // Тревога
        public bool Fire { get { return (data[1] & (0x01 << trailNumber)) > 0; } } // +13 Пожар
        public bool Bug { get { return (data[2] & (0x01 << trailNumber)) > 0; } } // Неисправность

        // Затухание по пульсации шлейфа достигло 50% от порога
        public bool Attention { get { return (data[3] & (0x01 << trailNumber)) > 0; } }
        /// <summary>
        /// Captions come in the order Fire, guard-delay alarm, Attention, Bug, plain alarm. The
        /// alarm wording depends on the partition that the device's LocalPartition names within the
        /// node's segment. If that partition's management status is a proxy with DelaysGuardOn set
        /// to GuardOn, the first alarm caption is used. If no status was obtained, or it is
        /// GuardOff, the second caption is used. Any other DelaysGuardOn value adds no alarm
        /// caption.
        /// </summary>
        public override string ToString() {
            var ret = "";
            if (Fire) { ret += LocString.KeyToString("@+IntegralStateVectorID871") + ", "; }
            // Stays null unless the device node, partition, management interface and proxy status
            // are all resolved; the plain alarm check below depends on that.
            Core.Managment.proxy rezhim = null;
            CustomTreeNode node = dataController.GetNode(this, nodeGuid);
            var dtn = node as DeviceTreeNode;
            if (dtn != null) {
                int partitionNumber = dtn.GetDeviceInfo().LocalPartition;
                PositionatingTreeNode partTn = dataController.GetPartitionByPartitionNumber(node.SegmentGuid, partitionNumber);
                if (partTn != null) {
                    BaseManagment bv = partTn.Info.GetManagmentInterface();
                    if (bv != null) {
                        rezhim = bv.GetStatusObject() as Core.Managment.proxy;
                        if (rezhim != null && rezhim.DelaysGuardOn == GuardEnum.GuardOn) {
                            if (Alarm) ret += LocString.KeyToString("@+BslChildStateVectorID1139") + ", ";
                        }
                    }
                }
            }
            if (Attention) { ret += LocString.KeyToString("@+User_InfoID329") + ", "; }
            if (Bug) { ret += LocString.KeyToString("@+Relays_InfoID652") + ", "; }
            // Also reached when any lookup step above failed, since rezhim then stays null.
            if (rezhim == null || rezhim.DelaysGuardOn == GuardEnum.GuardOff) {
                if (Alarm) { ret += LocString.KeyToString("@+IntegralStateVectorID602") + ", "; }
            }
            if (ret != "") { ret = ret.Remove(ret.Length - 2); }
            return ret;
        }
        /// <summary>
        /// Priority is Fire, then Alarm, Attention and Bug, otherwise black. An alarm under GuardOn
        /// gets the warning color, the same as a fire. With no status, or with GuardOff, it gets
        /// the alarm color; any other guard value leaves it black. The partition lookup runs only
        /// when Alarm is set and Fire is not.
        /// </summary>
        public override Color ToColor() {
            Color ret = Color.Black;
            if (Fire) { ret = ManagmentUtils.GetBrushByConditions(ManagmentItemCondition.Warning); } 
            else if (Alarm) {
                CustomTreeNode node = dataController.GetNode(this, nodeGuid);
                var dtn = node as DeviceTreeNode;
                Core.Managment.proxy rezhim = null;
                if (dtn != null) {
                    int partitionNumber = dtn.GetDeviceInfo().LocalPartition;
                    PositionatingTreeNode partTn = dataController.GetPartitionByPartitionNumber(node.SegmentGuid, partitionNumber);
                    if (partTn != null) {
                        BaseManagment bv = partTn.Info.GetManagmentInterface();
                        if (bv != null) {
                            rezhim = bv.GetStatusObject() as Core.Managment.proxy;
                            if (rezhim != null && rezhim.DelaysGuardOn == GuardEnum.GuardOn) {
                                if (Alarm) ret = ManagmentUtils.GetBrushByConditions(ManagmentItemCondition.Warning);
                            }
                        }
                    }
                }
                if (rezhim == null || rezhim.DelaysGuardOn == GuardEnum.GuardOff) {
                    ret = ManagmentUtils.GetBrushByConditions(ManagmentItemCondition.Alarm);
                }
            }
            else if (Attention) { ret = ManagmentUtils.GetBrushByConditions(ManagmentItemCondition.FireAttenstion); }
            else if (Bug) { ret = ManagmentUtils.GetBrushByConditions(ManagmentItemCondition.Disrepairs); }
            return ret;
        }
    }
}
