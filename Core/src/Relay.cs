/*
 * Configuration of one output relay: a relay type code, normal and active modes, delay and limit
 * durations, eight boolean flags, and four partition lists that allow or deny activation.
 * Attributes on each property decide when a property grid shows it, mostly by RelayType, the view
 * mode or the LocalMode-derived IsExtinguisher and IsNormalRelay. Setters compare old and new
 * values through the base DropProgrammed(old, new), which clears the owner node's programmed mark
 * on a real change, and then usually also clear the segment controller's mark through
 * DropProgrammedForKSG; list changes reach the same pair through SubscribeLists. Copy merges
 * another relay's settings in, and Clear resets them.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using Core.Attributes;
using Core.Common;
using Core.Converters;
using Core.Managment;
using Localization.Attributes;
using System.Xml.Serialization;

namespace Core
{
    /// <summary>
    /// Типы сработок
    /// </summary>
    [Serializable]
    public struct Disrepair
    {
        public DisrepairType Shortage { get; set; }
        public DisrepairType Break { get; set; }
        public DisrepairType Cyclic { get; set; }
    }

    [Serializable]
    public class Relay : BaseOutputInfo, IContainRelayNormalMode, IManagmentItemEvent
    {
        /// <summary>
        /// Starts true; shown only for extinguisher relays, and its setter always clears the
        /// segment controller's mark without comparing values.
        /// </summary>
        private bool isDenyEnable;
        /// <summary>
        /// Set to 31 by the constructor and by Clear; AddOwnerLink forces 13 under an extinguisher
        /// zone, which is the value IsExtinguisher and IsNormalRelay test.
        /// </summary>
        protected byte relayType;
        private bool guardAndPanicAlarm;
        private bool compulsionAlarm;
        private bool fireAlarm;
        private bool fireAtentionAlarm;
        private bool technologicalAlarm;
        private bool disrepairDisrepairs;
        private bool breakingDisrepairs;
        private bool roundDisrepairs;
        private byte normalMode;
        private byte activeMode;
        private byte delayDuration;
        private byte limitDuration;
        /// <summary>
        /// Separate from the base class's object-typed field of the same name; Relay's own
        /// Get/SetManagmentItemEvent use this one.
        /// </summary>
        private ManagmentItemEvent managmentItemEvent;

        /// <summary>
        /// Группы разделов, по которым реле разрешено включаться
        /// </summary>
        [Browsable(false)]
        public NotifyList<IndicatedItem> AllowPartitionGroups { get; set; }

        /// <summary>
        /// Группы разделов, по которым реле запрещено включаться
        /// </summary>
        [Browsable(false)]
        public NotifyList<IndicatedItem> DenyPartitionGroups { get; set; }

        /// <summary>
        /// Разделы, по которым реле разрешено включаться
        /// </summary>
        [Browsable(false)]
        public NotifyList<IndicatedItem> AllowPartitions { get; set; }

        /// <summary>
        /// Разделы, по которым реле запрещено включаться
        /// </summary>
        [Browsable(false)]
        public NotifyList<IndicatedItem> DenyPartitions { get; set; }

        /// <summary>
        /// The lists must exist before SubscribeLists runs, since it dereferences each one;
        /// localMode is an inherited field.
        /// </summary>
        protected Relay()
        {
            AllowPartitionGroups = new NotifyList<IndicatedItem>();
            DenyPartitionGroups = new NotifyList<IndicatedItem>();
            AllowPartitions = new NotifyList<IndicatedItem>();
            DenyPartitions = new NotifyList<IndicatedItem>();
            isDenyEnable = true;
            localMode = 1;
            relayType = 31;
            SubscribeLists();
            normalMode = 0;
            activeMode = 1;
        }

        /// <summary>
        /// Plain assignment rather than +=, so running it again (as RestoreData does) replaces each
        /// callback and never stacks a second handler.
        /// </summary>
        private void SubscribeLists()
        {
            AllowPartitionGroups.OnAdd = changeListProperty;
            AllowPartitionGroups.OnClear = changeListProperty;
            AllowPartitionGroups.OnRemove = changeListProperty;
            DenyPartitionGroups.OnAdd = changeListProperty;
            DenyPartitionGroups.OnClear = changeListProperty;
            DenyPartitionGroups.OnRemove = changeListProperty;
            AllowPartitions.OnAdd = changeListProperty;
            AllowPartitions.OnClear = changeListProperty;
            AllowPartitions.OnRemove = changeListProperty;
            DenyPartitions.OnAdd = changeListProperty;
            DenyPartitions.OnClear = changeListProperty;
            DenyPartitions.OnRemove = changeListProperty;
        }

        /// <summary>
        /// Any add, remove or clear on one of the four lists clears both this relay's own
        /// programmed mark and the segment controller's, with no check of what changed.
        /// </summary>
        private void changeListProperty(object sender, EventArgs e)
        {
            DropProgrammed();
            DropProgrammedForKSG();
        }

        public virtual void AddInLogic()
        {
        }

        /// <summary>
        /// Re-attaches the list callbacks after the base restore, so lists put in place through the
        /// public setters after construction also report changes.
        /// </summary>
        public override void RestoreData()
        {
            base.RestoreData();
            SubscribeLists();
        }

        [CategoryLoc("@+BaseRelayID87")]
        [PropertyOrder(120)]
        [DisplayNameLoc("@+RelayID52")]
        [ReadOnly(true)]
        public override int Number
        {
            // ReadOnly blocks editing in the grid only; code can still assign the number through
            // the base property.
            get { return base.Number; }
            set { base.Number = value; }
        }

        [Browsable(false)]
        public virtual bool IsExtinguisher
        {
            // Both flags are false whenever LocalMode is not 1; with LocalMode 1 exactly one of
            // them is true, split on relayType 13.
            get { return relayType == 13 && LocalMode == 1; }
        }

        [Browsable(false)]
        public virtual bool IsNormalRelay
        {
            get { return relayType != 13 && LocalMode == 1; }
        }

        [DynamicPropertyFilter("IsExtinguisher", "True")]
        [DisplayNameLoc("@+RelayID41")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [CategoryLoc("@+Relays_InfoID122")]
        public virtual bool IsDenyEnable
        {
            get { return isDenyEnable; }
            set
            {
                isDenyEnable = value;
                DropProgrammedForKSG();
            }
        }

        [DynamicPropertyFilter("IsNormalRelay", "True")]
        [TypeConverter(typeof(RelayTypeConverter))]
        [CategoryLoc("@+RelayID27")]
        [DynamicPropertyDescriptionLoc(new string[] { "0", "1", "2", "3", "4", "5", "7", "8", "9", "10", "11", "12" }, new string[] { "@+RelayID24", "@+RelayID12", "@+RelayID10", "@+RelayID9", "@+RelayID5", "@+RelayID8", "@+RelayID4", "@+RelayID3", "@+RelayID7", "@+RelayID6", "@+RelayID2", "@+RelayID13" })]
        [PropertyOrder(300)]
        [DisplayNameLoc("@+BaseRelayID1119")]
        public virtual byte RelayType
        {
            get { return relayType; }
            set
            {
                // The comparison has to run before relayType is overwritten; afterwards old and
                // new would always be equal and nothing would be dropped. A real change clears
                // both the node mark and the segment controller mark.
                if (DropProgrammed(relayType, value))
                {
                    DropProgrammedForKSG();
                }
                relayType = value;
            }
        }

        [PropertyOrder(305)]
        [DisplayNameLoc("@+RelayID59")]
        [CategoryLoc("@+RelayID27")]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        [TypeConverter(typeof(BooleanNoYesTypeConverter))]
        [DynamicPropertyFilter("RelayType", "7")]
        public bool GuardAndPanicAlarm
        {
            // Same pattern for all eight flags: compare, drop the node mark and the segment
            // controller mark on a change, then store. Their filters tie the first five to
            // RelayType 7 and the last three to 8.
            get { return guardAndPanicAlarm; }
            set
            {
                if (DropProgrammed(guardAndPanicAlarm, value))
                {
                    DropProgrammedForKSG();
                }
                guardAndPanicAlarm = value;
            }
        }

        [PropertyOrder(310)]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        [CategoryLoc("@+RelayID27")]
        [DisplayNameLoc("@+RelayID71")]
        [TypeConverter(typeof(BooleanNoYesTypeConverter))]
        [DynamicPropertyFilter("RelayType", "7")]
        public bool CompulsionAlarm
        {
            get { return compulsionAlarm; }
            set
            {
                if (DropProgrammed(compulsionAlarm, value))
                {
                    DropProgrammedForKSG();
                }
                compulsionAlarm = value;
            }
        }

        [DisplayNameLoc("@+Relays_InfoID876")]
        [CategoryLoc("@+RelayID27")]
        [PropertyOrder(315)]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        [DynamicPropertyFilter("RelayType", "7")]
        [TypeConverter(typeof(BooleanNoYesTypeConverter))]
        public bool FireAlarm
        {
            get { return fireAlarm; }
            set
            {
                if (DropProgrammed(fireAlarm, value))
                {
                    DropProgrammedForKSG();
                }
                fireAlarm = value;
            }
        }

        [DisplayNameLoc("@+proxyID877")]
        [CategoryLoc("@+RelayID27")]
        [DynamicPropertyFilter("RelayType", "7")]
        [PropertyOrder(320)]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        [TypeConverter(typeof(BooleanNoYesTypeConverter))]
        public bool FireAtentionAlarm
        {
            get { return fireAtentionAlarm; }
            set
            {
                if (DropProgrammed(fireAtentionAlarm, value))
                {
                    DropProgrammedForKSG();
                }
                fireAtentionAlarm = value;
            }
        }

        [DisplayNameLoc("@+Relays_InfoID1116")]
        [PropertyOrder(325)]
        [TypeConverter(typeof(BooleanNoYesTypeConverter))]
        [CategoryLoc("@+RelayID27")]
        [DynamicPropertyFilter("RelayType", "7")]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        public bool TechnologicalAlarm
        {
            get { return technologicalAlarm; }
            set
            {
                if (DropProgrammed(technologicalAlarm, value))
                {
                    DropProgrammedForKSG();
                }
                technologicalAlarm = value;
            }
        }

        [DisplayNameLoc("@+Relays_InfoID652")]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        [PropertyOrder(330)]
        [DynamicPropertyFilter("RelayType", "8")]
        [TypeConverter(typeof(BooleanNoYesTypeConverter))]
        [CategoryLoc("@+RelayID27")]
        public bool DisrepairDisrepairs
        {
            get { return disrepairDisrepairs; }
            set
            {
                if (DropProgrammed(disrepairDisrepairs, value))
                {
                    DropProgrammedForKSG();
                }
                disrepairDisrepairs = value;
            }
        }

        [PropertyOrder(335)]
        [DynamicPropertyFilter("RelayType", "8")]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        [CategoryLoc("@+RelayID27")]
        [DisplayNameLoc("@+IntegralStateVectorID306")]
        [TypeConverter(typeof(BooleanNoYesTypeConverter))]
        public bool BreakingDisrepairs
        {
            get { return breakingDisrepairs; }
            set
            {
                if (DropProgrammed(breakingDisrepairs, value))
                {
                    DropProgrammedForKSG();
                }
                breakingDisrepairs = value;
            }
        }

        [CategoryLoc("@+RelayID27")]
        [DynamicPropertyFilter("RelayType", "8")]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        [PropertyOrder(340)]
        [DisplayNameLoc("@+RelayID55")]
        [TypeConverter(typeof(BooleanNoYesTypeConverter))]
        public bool RoundDisrepairs
        {
            get { return roundDisrepairs; }
            set
            {
                if (DropProgrammed(roundDisrepairs, value))
                {
                    DropProgrammedForKSG();
                }
                roundDisrepairs = value;
            }
        }

        [PropertyOrder(410)]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        [CategoryLoc("@+RelayID30")]
        [TypeConverter(typeof(NormalModeConverter))]
        [DynamicPropertyFilter("RelayType", "7,8,9,10,11")]
        [DisplayNameLoc("@+AlertID1075")]
        public virtual byte NormalMode
        {
            get { return normalMode; }
            set
            {
                // Unlike the flag setters, the segment controller mark is dropped only when
                // relayGroup is not -1; the node mark is dropped on any change. Example: with
                // relayGroup -1, changing the mode from 0 to 1 clears the node mark only.
                if (DropProgrammed(normalMode, value) && relayGroup != -1)
                {
                    DropProgrammedForKSG();
                }
                normalMode = value;
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public virtual bool NormalModeDefaultEnable
        {
            // True only for a relay counted as normal whose type is still the default 31, so
            // NormalModeDefault is offered in the grid for that case.
            get { return IsNormalRelay && RelayType == 31; }
        }

        [PropertyOrder(410)]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        [DisplayNameLoc("@+AlertID1075")]
        [DynamicPropertyFilter("NormalModeDefaultEnable", "True")]
        [CategoryLoc("@+RelayID30")]
        [TypeConverter(typeof(NormalModeConverter))]
        public byte NormalModeDefault
        {
            get { return normalMode; }
            set
            {
                if (DropProgrammed(normalMode, value) && relayGroup != -1)
                {
                    DropProgrammedForKSG();
                }
                normalMode = value;
                // Keeps the two modes opposite: normal 0 gives active 1, normal 1 gives active 0;
                // a value above 1 wraps in unchecked byte arithmetic, e.g. 2 gives 255.
                activeMode = (byte)(1 - normalMode);
            }
        }

        /// <summary>
        /// Goes through the virtual NormalMode, so a subclass override of that property decides the
        /// result.
        /// </summary>
        public byte GetRelayNormalMode()
        {
            return NormalMode;
        }

        [CategoryLoc("@+Relay_InfoID145")]
        [DisplayNameLoc("@+RelayID68")]
        [TypeConverter(typeof(NormalModeConverter))]
        [DynamicPropertyFilter("IsExtinguisher", "True")]
        [PropertyOrder(300)]
        public virtual byte NormalExtinguisherMode
        {
            // Third view of the same normalMode field as NormalMode and NormalModeDefault, offered
            // only for extinguisher relays.
            get { return normalMode; }
            set
            {
                if (DropProgrammed(normalMode, value) && relayGroup != -1)
                {
                    DropProgrammedForKSG();
                }
                normalMode = value;
            }
        }

        [TypeConverter(typeof(ActiveModeConverter))]
        [DynamicPropertyFilter("IsExtinguisher", "True")]
        [PropertyOrder(310)]
        [CategoryLoc("@+Relay_InfoID145")]
        [DisplayNameLoc("@+Relay_InfoID985")]
        public virtual byte ActiveExtinguisherMode
        {
            // Shares activeMode with ActiveMode and with the value NormalModeDefault derives.
            get { return activeMode; }
            set
            {
                if (DropProgrammed(activeMode, value) && relayGroup != -1)
                {
                    DropProgrammedForKSG();
                }
                activeMode = value;
            }
        }

        [DynamicPropertyByViewmode("ViewMode", "4")]
        [CategoryLoc("@+RelayID30")]
        [PropertyOrder(420)]
        [DynamicPropertyFilter("RelayType", "7,8,9,10,11")]
        [TypeConverter(typeof(ActiveModeConverter))]
        [DisplayNameLoc("@+Relay_InfoID1076")]
        public virtual byte ActiveMode
        {
            get { return activeMode; }
            set
            {
                if (DropProgrammed(activeMode, value) && relayGroup != -1)
                {
                    DropProgrammedForKSG();
                }
                activeMode = value;
            }
        }

        [DynamicPropertyFilter("RelayType", "1,2,7,8,9,10,13")]
        [TypeConverter(typeof(DelayDurationConverter))]
        [DisplayNameLoc("@+RelayID39")]
        [PropertyOrder(510)]
        [CategoryLoc("@+RelayID33")]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        public virtual byte DelayDuration
        {
            // Same drop rule as NormalMode: the segment controller mark only when relayGroup is
            // not -1.
            get { return delayDuration; }
            set
            {
                if (DropProgrammed(delayDuration, value) && relayGroup != -1)
                {
                    DropProgrammedForKSG();
                }
                delayDuration = value;
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public bool LimitDurationEnable
        {
            get
            {
                // Extinguisher relays never get a limit; otherwise types 7 to 10, 12 and 13 do.
                // Example: type 13 with LocalMode 1 gives false, type 13 with LocalMode 2 gives
                // true.
                if (IsExtinguisher)
                {
                    return false;
                }
                return RelayType == 12
                    || RelayType == 7
                    || RelayType == 8
                    || RelayType == 9
                    || RelayType == 10
                    || RelayType == 13;
            }
        }

        [CategoryLoc("@+RelayID33")]
        [TypeConverter(typeof(LimitDurationConverter))]
        [PropertyOrder(520)]
        [DisplayNameLoc("@+AlertID754")]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        [DynamicPropertyFilter("LimitDurationEnable", "True")]
        public virtual byte LimitDuration
        {
            get { return limitDuration; }
            set
            {
                if (DropProgrammed(limitDuration, value) && relayGroup != -1)
                {
                    DropProgrammedForKSG();
                }
                limitDuration = value;
            }
        }

        [ReadOnly(true)]
        [CategoryLoc("@+RelayID58")]
        [TypeConverter(typeof(DebugRelayTypeConverter))]
        [DisplayNameLoc("@+RelayID77")]
        public byte DebugRelayType
        {
            // Writes relayType directly, skipping the change check and mark drops that RelayType
            // performs.
            get { return relayType; }
            set { relayType = value; }
        }

        public override void AddOwnerLink(Core.tree.CustomTreeNode ownerNode)
        {
            // Runs after the base link; placing the relay under an extinguisher zone sets the type
            // to 13 directly, with no programmed mark dropped.
            base.AddOwnerLink(ownerNode);
            if (ownerNode.Info is CustomExtinguisherZone)
            {
                relayType = 13;
            }
        }

        /// <summary>
        /// Only another Relay is copied; any other source leaves this object unchanged. Scalar
        /// settings go through the public setters, so each one that differs drops the programmed
        /// marks as it would in the editor.
        /// </summary>
        public override void Copy(BaseOutputInfo info)
        {
            Relay source = info as Relay;
            if (source == null)
            {
                return;
            }
            PartitionNumber = source.PartitionNumber;
            DeviceNumber = source.DeviceNumber;
            RelayType = source.RelayType;
            NormalMode = source.NormalMode;
            DelayDuration = source.DelayDuration;
            ActiveMode = source.ActiveMode;
            LimitDuration = source.LimitDuration;
            RelayGroup = source.RelayGroup;
            GuardAndPanicAlarm = source.GuardAndPanicAlarm;
            CompulsionAlarm = source.CompulsionAlarm;
            FireAlarm = source.FireAlarm;
            FireAtentionAlarm = source.FireAtentionAlarm;
            TechnologicalAlarm = source.TechnologicalAlarm;
            DisrepairDisrepairs = source.DisrepairDisrepairs;
            BreakingDisrepairs = source.BreakingDisrepairs;
            RoundDisrepairs = source.RoundDisrepairs;
            // Lists are merged, not replaced: items already present, by IndicatedItem equality on
            // partition and detector, are skipped, and items found only in this relay stay.
            foreach (IndicatedItem item in source.AllowPartitionGroups)
            {
                if (!AllowPartitionGroups.Contains(item))
                {
                    AllowPartitionGroups.Add(item);
                }
            }
            foreach (IndicatedItem item in source.DenyPartitionGroups)
            {
                if (!DenyPartitionGroups.Contains(item))
                {
                    DenyPartitionGroups.Add(item);
                }
            }
            foreach (IndicatedItem item in source.AllowPartitions)
            {
                if (!AllowPartitions.Contains(item))
                {
                    AllowPartitions.Add(item);
                }
            }
            foreach (IndicatedItem item in source.DenyPartitions)
            {
                if (!DenyPartitions.Contains(item))
                {
                    DenyPartitions.Add(item);
                }
            }
            // The byte array is duplicated rather than shared; when the source has none, this
            // relay keeps its own RawData.
            if (source.RawData != null)
            {
                RawData = new byte[source.RawData.Length];
                Array.Copy(source.RawData, RawData, source.RawData.Length);
            }
            // Written to the fields directly, so these two values do not drop any programmed mark.
            additionalParamsBlockNumber = source.AdditionalParamsBlockNumber;
            additionalParamsTableNumber = source.AdditionalParamsTableNumber;
        }

        public override int TypeWeight()
        {
            // Fixed weight for all relays, in place of the base 0.
            return 3000;
        }

        /// <summary>
        /// Restores the constructor values for type, modes and durations but sets localMode to 2
        /// rather than 1; the fields are written directly, so no field reset drops a programmed
        /// mark, while the list clears go through their callbacks.
        /// </summary>
        public override void Clear()
        {
            AllowPartitionGroups.Clear();
            DenyPartitionGroups.Clear();
            AllowPartitions.Clear();
            DenyPartitions.Clear();
            RelayGroup = -1;
            relayType = 31;
            normalMode = 0;
            delayDuration = 0;
            activeMode = 1;
            limitDuration = 0;
            guardAndPanicAlarm = false;
            compulsionAlarm = false;
            fireAlarm = false;
            fireAtentionAlarm = false;
            technologicalAlarm = false;
            disrepairDisrepairs = false;
            breakingDisrepairs = false;
            roundDisrepairs = false;
            localMode = 2;
        }

        public override bool InLogiс()
        {
            // Only a positive group counts: -1, as left by Clear, and 0 both give false.
            return RelayGroup > 0;
        }

        /// <summary>
        /// These hide the base methods: calls through a BaseCustomInfo reference use the base
        /// field, while calls through Relay or through the IManagmentItemEvent interface, which
        /// Relay re-implements, use this class's field.
        /// </summary>
        public ManagmentItemEvent GetManagmentItemEvent()
        {
            return managmentItemEvent;
        }

        public void SetManagmentItemEvent(ManagmentItemEvent itemEvent)
        {
            managmentItemEvent = itemEvent;
        }
    }
}
