/*
 * Holds the settings of one device whose adapter type is "lon", and lists the child entries
 * created under it: four trails, six local partitions and two relays. It also serves as an
 * allow-list source for choosing which partitions the device indicates. Nearly every setter calls
 * DropProgrammed, so a changed value marks the device as needing reprogramming. A change to either
 * partition list does the same and passes the device to the data controller's Reselect. The
 * Filter* properties keep no value of their own: they read and write the EventFilter of the
 * segment controller's Info through GetFilter, and AllowMode selects which of the two partition
 * lists the allow-list methods, the caption and the list texts work on.
 */
using Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Localization;
using System.ComponentModel;
using Localization.Attributes;
using GarmeNex.TableParams;
using Core.Common;
using Core.Converters;
using System.Xml.Serialization;
using GarmeNex.Relays;
using GarmeNex.Trail;
using Core.Attributes;
using Core.DeviceTypes;
using Core.Programmers;
using Core.Commands;
using Core;
using Engine.Utils.TextGenerators;
using Core.tree;
using GarmeNex.Partition;
using GarmeNex.Plugins.Monitoring;


namespace GarmeNex
{
    /// <summary>
    /// XmlIgnore keeps the filter flags and the computed list texts out of the serialized form;
    /// those values are rebuilt from the shared EventFilter and the partition lists each time they
    /// are read.
    /// </summary>
    [XmlRoot(Namespace = "GarmeNex")]
    public class Info : SegmentController, IAllowDenyInfo, IGarbage, IProximity, IEventFilterHolder
    {
        /// <summary>
        /// Returns the fixed value -1 for every instance, whatever the settings are.
        /// </summary>
        public override int GetCRC()
        {
            return -1;
        }

        /// <summary>
        /// Indication settings for two channels; only the channel-1 members are exposed, as
        /// IndicationModeTM1 and IndicationModeRED1.
        /// </summary>
        protected bool indicationModeTM1 = false;
        protected bool indicationModeTM2 = false;

        protected byte indicationModeRED1 = 0;
        protected byte indicationModeRED2 = 0;

        /// <summary>
        /// User-group relay numbers. access1 backs Access1 and is checked by CheckAccess(1);
        /// access2 is read only by CheckAccess(2). CheckAccess resets access1 to 0 when no matching
        /// relay exists.
        /// </summary>
        protected byte access1 = 0;
        protected byte access2 = 0;
        /// <summary>
        /// Local copies of the filter flags. Each Filter* setter writes here as well as into the
        /// shared EventFilter, but the getters read only the shared filter, so the property value
        /// is the filter's, not these fields'.
        /// </summary>
        protected bool filterGuardUnguard = false;
        protected bool filterSbros = false;
        protected bool filterAlarm = false;
        protected bool filterGuardDelay = false;
        protected bool filterFireAlarm = false;
        protected bool filterTechnofaults = false;
        protected bool filterMalfunction = false;
        protected bool filterProgramming = false;
        protected bool filterSwitchOn = false;
        protected bool filterOutputActive = false;
        protected bool filterHacks = false;
        protected bool filterAupt = false;

        protected bool enableMshsIndication = false;

        /// <summary>
        /// Two lists of indicated partitions. AllowPartitions is the working list when AllowMode is
        /// 3 and feeds Razdels. AllowPartitions1 is the working list when AllowMode is 1 and feeds
        /// both Razdels1 and Trais1.
        /// </summary>
        public NotifyList<IndicatedItem> AllowPartitions = new NotifyList<IndicatedItem>();
        public NotifyList<IndicatedItem> AllowPartitions1 = new NotifyList<IndicatedItem>();

        /// <summary>
        /// Selects the active partition list: 1 uses AllowPartitions1 and 3 uses AllowPartitions.
        /// With 2 or any other value, the allow-list methods use neither list. The default 1 makes
        /// AllowPartitions1 the working list.
        /// </summary>
        protected byte allowMode = 1;

        protected string razdels = LocString.KeyToString("@+BSheS-8_InfoID59");

        protected bool allowGuardWithFaults = true;

        /// <summary>
        /// This device's own filter, returned by GetEventFilter and the EventFilter property. When
        /// the segment controller's Info is an instance of this class, GetFilter on every instance
        /// of this class in that segment resolves to this object, so their Filter* properties share
        /// it.
        /// </summary>
        protected EventFilter eventFilter = new EventFilter();

        /// <summary>
        /// Sets the device identity: command type and subtype, "lon" adapter and "node" addressing.
        /// It turns control_RP on and the other two controls off, and places the device in
        /// partition 1 at address 1 with local partition 0.
        /// </summary>
        protected Info()
            : base()
        {
            type = (int)DeviceCommand.DC_BSHES_8_LS;
            subType = (int)DeviceCommandSubtypes.DCST_BSHES_MSHS_4;
            adapterType = "lon";
            addresType = "node";
            control_DV = false;
            control_OP = false;
            control_RP = true;

            // One handler serves the add, clear and remove events of both lists; RestoreData
            // repeats this wiring.
            AllowPartitions.OnAdd = new EventHandler<NotifyListEventArgs<IndicatedItem>>(AllowPartitionsChanged);
            AllowPartitions.OnClear = new EventHandler<NotifyListEventArgs<IndicatedItem>>(AllowPartitionsChanged);
            AllowPartitions.OnRemove = new EventHandler<NotifyListEventArgs<IndicatedItem>>(AllowPartitionsChanged);

            AllowPartitions1.OnAdd = new EventHandler<NotifyListEventArgs<IndicatedItem>>(AllowPartitionsChanged);
            AllowPartitions1.OnClear = new EventHandler<NotifyListEventArgs<IndicatedItem>>(AllowPartitionsChanged);
            AllowPartitions1.OnRemove = new EventHandler<NotifyListEventArgs<IndicatedItem>>(AllowPartitionsChanged);

            // The address object is created fresh here, and its number is set before any other
            // code can read it.
            tableID = 1;
            localPartition = 0;
            partitionNumber = 1;
            addres = new IAddres();
            addres.SetNumber(1);
        }

        /// <summary>
        /// Runs the base restore first, then assigns the list handlers again as the constructor
        /// does. This way the lists held after the restore also drop the programmed state and
        /// reselect on change.
        /// </summary>
        public override void RestoreData()
        {
            base.RestoreData();

            AllowPartitions.OnAdd = new EventHandler<NotifyListEventArgs<IndicatedItem>>(AllowPartitionsChanged);
            AllowPartitions.OnClear = new EventHandler<NotifyListEventArgs<IndicatedItem>>(AllowPartitionsChanged);
            AllowPartitions.OnRemove = new EventHandler<NotifyListEventArgs<IndicatedItem>>(AllowPartitionsChanged);

            AllowPartitions1.OnAdd = new EventHandler<NotifyListEventArgs<IndicatedItem>>(AllowPartitionsChanged);
            AllowPartitions1.OnClear = new EventHandler<NotifyListEventArgs<IndicatedItem>>(AllowPartitionsChanged);
            AllowPartitions1.OnRemove = new EventHandler<NotifyListEventArgs<IndicatedItem>>(AllowPartitionsChanged);
        }

        /// <summary>
        /// Shared change handler for both partition lists. It first marks the device as needing
        /// reprogramming, then hands this device to the data controller's Reselect.
        /// </summary>
        void AllowPartitionsChanged(object sender, NotifyListEventArgs<IndicatedItem> e)
        {
            this.DropProgrammed();
            Engine.ApplicationManager.Instance.GetDataController().Reselect(this);
        }

        /// <summary>
        /// Overridden only to hide the address from the property grid; the value is returned from
        /// the base unchanged.
        /// </summary>
        [Browsable(false)]
        public override string NidAddres
        {
            get
            {
                return base.NidAddres;
            }
        }

        #region свойства

        /// <summary>
        /// Same value as the base Name; the override only adds the grid attributes.
        /// </summary>
        [DisplayNameLoc("@+BSheSRelayGroupManagmentID761")]
        [DescriptionLoc("@+Isp2_InfoID763")]
        [CategoryLoc("@+BaseRelayID87")]
        [DynamicReadonlyPropertyFilter("ViewMode", "1")]
        [PropertyOrder(110)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        /// <summary>
        /// Read-only in the grid. The setter silently keeps the old number when
        /// LonDevice.CheckDeviceNumber rejects the value. Unlike most setters here, it does not
        /// drop the programmed state.
        /// </summary>
        [CategoryLoc("@+BaseRelayID87")]
        [DisplayNameLoc("@+BaseRelayID677")]
        [ReadOnly(true)]
        [PropertyOrder(120)]
        public override int Number
        {
            get
            {
                return number;
            }

            set
            {
                // An invalid number raises no error; the assignment is skipped and number keeps
                // its prior value.
                if (LonDevice.CheckDeviceNumber(value))
                {
                    number = value;
                }
            }
        }

        /// <summary>
        /// Backed by localPartition, which LocalPartitionFoProgram also reads and writes. A change
        /// through either property marks the device for reprogramming, and
        /// SwitchPartitionNumberConverter supplies the grid's text form.
        /// </summary>
        [Browsable(true)]
        [DisplayNameLoc("@+Trail_InfoID689")]
        [DescriptionLoc("@+BSheS-8_InfoID692")]
        [CategoryLoc("@+BaseRelayID87")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [PropertyOrder(190)]
        [ReadOnly(false)]
        [TypeConverter(typeof(SwitchPartitionNumberConverter))]
        public override int LocalPartition
        {
            get
            {
                return localPartition;
            }
            set
            {
                localPartition = value;
                this.DropProgrammed();
            }
        }

        /// <summary>
        /// Hidden from the grid; gives code access to the same localPartition field as
        /// LocalPartition, with the same drop of the programmed state on every set.
        /// </summary>
        [Browsable(false)]
        public int LocalPartitionFoProgram
        {
            get
            {
                return localPartition;
            }
            set
            {
                localPartition = value;
                this.DropProgrammed();
            }
        }

        /// <summary>
        /// Control_DV, Control_OP and Control_RP are marked Browsable(false) but can still be set
        /// in code. Each setter stores the flag in the base field and drops the programmed state
        /// even when the value is unchanged.
        /// </summary>
        [DynamicPropertyFilter("LocalMode", "1")]
        [CategoryLoc("@+BR-4_InfoID123")]
        [DisplayNameLoc("@+KS_InfoID561")]
        [DescriptionLoc("@+KS_InfoID315")]
        [TypeConverter(typeof(BooleanOnOffTypeConverter))]
        [Browsable(false)]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        public bool Control_DV
        {
            get
            {
                return control_DV;
            }
            set
            {
                control_DV = value;
                this.DropProgrammed();
            }
        }

        [Browsable(false)]
        [CategoryLoc("@+BR-4_InfoID123")]
        [DisplayNameLoc("@+Infos_InfoID564")]
        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        [DescriptionLoc("@+IntegralBshesCommunicatorID316")]
        [TypeConverter(typeof(BooleanOnOffTypeConverter))]
        public bool Control_OP
        {
            get
            {
                return control_OP;
            }
            set
            {
                control_OP = value;
                this.DropProgrammed();
            }
        }

        [Browsable(false)]
        [CategoryLoc("@+BR-4_InfoID123")]
        [DisplayNameLoc("@+BaseCommunicatorID566")]
        [DynamicPropertyFilter("LocalMode", "1")]
        [TypeConverter(typeof(BooleanOnOffTypeConverter))]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        [DescriptionLoc("@+IntegralBshesCommunicatorID317")]
        public bool Control_RP
        {
            get
            {
                return control_RP;
            }
            set
            {
                control_RP = value;
                this.DropProgrammed();
            }
        }

        /// <summary>
        /// Text view of AllowPartitions1, rebuilt on each read. The setter discards its value, so
        /// this text changes only when the list itself changes. It is tagged for IndicationModeRED1
        /// values 0 and 2.
        /// </summary>
        [DisplayNameLoc("@+KS_InfoID970", 1)]
        [Editor(typeof(Plugins.Monitoring.editor), typeof(System.Drawing.Design.UITypeEditor))]
        [CategoryLoc("@+KS_InfoID150")]
        [DescriptionLoc("@+KS_InfoID1163")]
        [XmlIgnore]
        [PropertyOrder(300)]
        [DynamicPropertyFilter("IndicationModeRED1", "0,2")]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        public string Razdels1
        {
            get
            {
                return SetRazdels1Text();
            }

            set
            {

            }
        }

        /// <summary>
        /// Shows the same text as Razdels1, also built from AllowPartitions1, but under a different
        /// label. It is tagged for IndicationModeRED1 value 3 instead of 0 and 2, and assignments
        /// are ignored.
        /// </summary>
        [Editor(typeof(Plugins.Monitoring.editor), typeof(System.Drawing.Design.UITypeEditor))]
        [CategoryLoc("@+KS_InfoID150")]
        [DisplayNameLoc("@+Шлейфы для индикации")]
        [DescriptionLoc("@+Устанавливает шлейфы")]
        [XmlIgnore]
        [PropertyOrder(300)]
        [DynamicPropertyFilter("IndicationModeRED1", "3")]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        public string Trais1
        {
            get
            {
                return SetRazdels1Text();
            }

            set
            {

            }
        }

        /// <summary>
        /// Plain flag that drops the programmed state on every set; IndicationTMTypeConverter
        /// supplies its grid text.
        /// </summary>
        [DisplayNameLoc("@+BSheS-8_InfoID977")]
        [DescriptionLoc("@+BSheS-8_InfoID977")]
        [CategoryLoc("@+KS_InfoID150")]
        [DynamicPropertyFilter("LocalMode", "1")]
        [PropertyOrder(310)]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        [TypeConverter(typeof(IndicationTMTypeConverter))]
        public bool IndicationModeTM1
        {
            get
            {
                return indicationModeTM1;
            }
            set
            {
                indicationModeTM1 = value;
                this.DropProgrammed();
            }
        }

        /// <summary>
        /// Indication mode for channel 1. Its value decides which of Razdels1 and Trais1 is tagged
        /// for display, and which label GetCaption appends in mode 1.
        /// </summary>
        [TypeConverter(typeof(SwitchRedModeConverter))]
        [CategoryLoc("@+KS_InfoID150")]
        [DynamicPropertyFilter("LocalMode", "1")]
        [DisplayNameLoc("@+BSheS-8_InfoID1123")]
        [DescriptionLoc("@+BSheS-8_InfoID1123")]
        [PropertyOrder(320)]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        public byte IndicationModeRED1
        {
            get
            {
                return indicationModeRED1;
            }
            set
            {
                indicationModeRED1 = value;
                this.DropProgrammed();
            }
        }

        /// <summary>
        /// Reading this property can change state: the getter first calls CheckAccess(1), which may
        /// set Access1 to 0. The setter drops the programmed state only when the value really
        /// changes, so a reset from 0 to 0 leaves the device as it was.
        /// </summary>
        [TypeConverter(typeof(SwitchAccessConverter))]
        [DescriptionLoc("@+KS_InfoID421")]
        [DisplayNameLoc("@+IntegralUserGroupID417")]
        [CategoryLoc("@+KS_InfoID150")]
        [DynamicPropertyFilter("LocalMode", "1")]
        [PropertyOrder(330)]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        public byte Access1
        {
            get
            {
                CheckAccess(1);
                return access1;
            }
            set
            {
                if (access1 != value)
                {
                    access1 = value;
                    this.DropProgrammed();
                }
            }
        }

        /// <summary>
        /// Pattern shared by all Filter* properties: the getter reads the flag from the
        /// segment-level EventFilter through GetFilter. The setter writes it there, copies it into
        /// the local field and drops the programmed state. Both directions throw
        /// CantLoadEventFilterTypeException when GetFilter finds no owner, no segment or no filter
        /// holder.
        /// </summary>
        [CategoryLoc("@+KS_InfoID188")]
        [DisplayNameLoc("@+IntegralCommunicatorID918")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [PropertyOrder(10)]
        [DynamicPropertyFilter("EnableFilter", "True")]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        [XmlIgnore]
        public bool FilterGuardUnguard
        {
            get
            {
                return GetFilter().FilterGuardUnguard;
            }
            set
            {
                GetFilter().FilterGuardUnguard = value;
                this.filterGuardUnguard = value;
                this.DropProgrammed();
            }
        }

        [CategoryLoc("@+KS_InfoID188")]
        [DisplayNameLoc("@+KS_InfoID1021")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [PropertyOrder(20)]
        [DynamicPropertyFilter("EnableFilter", "True")]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        [XmlIgnore]
        public bool FilterSbros
        {
            get
            {
                return GetFilter().FilterSbros;
            }
            set
            {
                GetFilter().FilterSbros = value;
                this.filterSbros = value;
                this.DropProgrammed();
            }
        }

        [DisplayNameLoc("@+KS_InfoID796")]
        [CategoryLoc("@+KS_InfoID188")]
        [PropertyOrder(30)]
        [DynamicPropertyFilter("EnableFilter", "True")]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [XmlIgnore]
        public bool FilterAlarm
        {
            get
            {
                return GetFilter().FilterAlarm;
            }
            set
            {
                GetFilter().FilterAlarm = value;
                this.filterAlarm = value;
                this.DropProgrammed();
            }
        }

        [CategoryLoc("@+KS_InfoID188")]
        [DisplayNameLoc("@+EventFilterID438")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [PropertyOrder(40)]
        [DynamicPropertyFilter("EnableFilter", "True")]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        [XmlIgnore]
        public bool FilterGuardDelay
        {
            get
            {
                return GetFilter().FilterGuardDelay;
            }
            set
            {
                GetFilter().FilterGuardDelay = value;
                this.filterGuardDelay = value;
                this.DropProgrammed();
            }
        }

        [DisplayNameLoc("@+EventFilterID879")]
        [CategoryLoc("@+KS_InfoID188")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [PropertyOrder(50)]
        [DynamicPropertyFilter("EnableFilter", "True")]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        [XmlIgnore]
        public bool FilterFireAlarm
        {
            get
            {
                return GetFilter().FilterFireAlarm;
            }
            set
            {
                GetFilter().FilterFireAlarm = value;
                this.filterFireAlarm = value;
                this.DropProgrammed();
            }
        }

        [CategoryLoc("@+KS_InfoID188")]
        [DisplayNameLoc("@+EventFilterID1117")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [PropertyOrder(60)]
        [DynamicPropertyFilter("EnableFilter", "True")]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        [XmlIgnore]
        public bool FilterTechnofaults
        {
            get
            {
                return GetFilter().FilterTechnofaults;
            }
            set
            {
                GetFilter().FilterTechnofaults = value;
                this.filterTechnofaults = value;
                this.DropProgrammed();
            }
        }

        [DisplayNameLoc("@+Relays_InfoID650")]
        [CategoryLoc("@+KS_InfoID188")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [PropertyOrder(70)]
        [DynamicPropertyFilter("EnableFilter", "True")]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        [XmlIgnore]
        public bool FilterMalfunction
        {
            get
            {
                return GetFilter().FilterMalfunction;
            }
            set
            {
                GetFilter().FilterMalfunction = value;
                this.filterMalfunction = value;
                this.DropProgrammed();
            }
        }

        [CategoryLoc("@+KS_InfoID188")]
        [DisplayNameLoc("@+KS_InfoID944")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [PropertyOrder(80)]
        [DynamicPropertyFilter("EnableFilter", "True")]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        [XmlIgnore]
        public bool FilterProgramming
        {
            get
            {
                return GetFilter().FilterProgramming;
            }
            set
            {
                GetFilter().FilterProgramming = value;
                this.filterProgramming = value;
                this.DropProgrammed();
            }
        }

        [DisplayNameLoc("@+EventFilterID322")]
        [CategoryLoc("@+KS_InfoID188")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [PropertyOrder(90)]
        [DynamicPropertyFilter("EnableFilter", "True")]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        [XmlIgnore]
        public bool FilterSwitchOn
        {
            get
            {
                return GetFilter().FilterSwitchOn;
            }
            set
            {
                GetFilter().FilterSwitchOn = value;
                this.filterSwitchOn = value;
                this.DropProgrammed();
            }
        }

        [CategoryLoc("@+KS_InfoID188")]
        [DisplayNameLoc("@+IntegralCommunicatorID271")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [PropertyOrder(100)]
        [DynamicPropertyFilter("EnableFilter", "True")]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        [XmlIgnore]
        public bool FilterOutputActive
        {
            get
            {
                return GetFilter().FilterOutputActive;
            }
            set
            {
                GetFilter().FilterOutputActive = value;
                this.filterOutputActive = value;
                this.DropProgrammed();
            }
        }

        [CategoryLoc("@+KS_InfoID188")]
        [DisplayNameLoc("@+EventFilterID307")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [PropertyOrder(110)]
        [DynamicPropertyFilter("EnableFilter", "True")]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        [XmlIgnore]
        public bool FilterHacks
        {
            get
            {
                return GetFilter().FilterHacks;
            }
            set
            {
                GetFilter().FilterHacks = value;
                this.filterHacks = value;
                this.DropProgrammed();
            }
        }

        /// <summary>
        /// Same read and write path as the other filters, but hidden from the grid.
        /// </summary>
        [CategoryLoc("@+KS_InfoID188")]
        [DisplayNameLoc("@+EventFilterID276")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [PropertyOrder(120)]
        [DynamicPropertyFilter("EnableFilter", "True")]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        [XmlIgnore]
        [Browsable(false)]
        public bool FilterAupt
        {
            get
            {
                return GetFilter().FilterAupt;
            }
            set
            {
                GetFilter().FilterAupt = value;
                this.filterAupt = value;
                this.DropProgrammed();
            }
        }

        /// <summary>
        /// Text view of AllowPartitions, rebuilt on each read; assignments are ignored.
        /// </summary>
        [DisplayNameLoc("@+KS_InfoID1081")]
        [CategoryLoc("@+KS_InfoID194")]
        [Editor(typeof(Plugins.Monitoring.editor), typeof(System.Drawing.Design.UITypeEditor))]
        [DynamicPropertyFilter("EnableFilter", "True")]
        [DescriptionLoc("@+IntegralCommunicatorID1164")]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        [XmlIgnore]
        public string Razdels
        {
            get
            {
                return SetRazdelsText();
            }
            set
            {

            }
        }

        /// <summary>
        /// The setter hands both the old and the new value to DropProgrammed before storing. It
        /// therefore has to run ahead of the assignment to pass the previous value.
        /// </summary>
        [DescriptionLoc("@+Запрет при неисправностях (описание)")]
        [CategoryLoc("@+5. Управление")]
        [DisplayNameLoc("@+Запрет при неисправностях")]
        [DynamicPropertyFilter("LocalMode", "1")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        public bool AllowGuardWithFaults
        {
            get
            {
                return allowGuardWithFaults;
            }
            set
            {
                this.DropProgrammed(allowGuardWithFaults, value);
                allowGuardWithFaults = value;
            }
        }

        /// <summary>
        /// Same ordering as AllowGuardWithFaults: DropProgrammed gets the old and new value before
        /// the field is overwritten.
        /// </summary>
        [DescriptionLoc("@+Индикация на плате МШС4 (описание)")]
        [CategoryLoc("@+5. Управление")]
        [DisplayNameLoc("@+Индикация на плате МШС4")]
        [DynamicPropertyFilter("LocalMode", "1")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
        public bool EnableMshsIndication
        {
            get
            {
                return enableMshsIndication;
            }
            set
            {
                this.DropProgrammed(enableMshsIndication, value);
                enableMshsIndication = value;
            }
        }

        /// <summary>
        /// Read-only in the grid but settable in code. Every allow-list method, the caption and the
        /// choice of working list follow this value.
        /// </summary>
        [CategoryLoc("@+Отладка")]
        [DisplayNameLoc("@+KS_InfoID987")]
        [ReadOnly(true)]
        [PropertyOrder(160)]
        public byte AllowMode
        {
            get
            {
                return allowMode;
            }
            set
            {
                allowMode = value;
            }
        }

        /// <summary>
        /// Always true, so the EnableFilter condition attached to the filter properties is always
        /// met.
        /// </summary>
        [CategoryLoc("@+Отладка")]
        [DisplayNameLoc("@+KS_InfoID1176")]
        [ReadOnly(true)]
        [PropertyOrder(170)]
        public bool EnableFilter
        {
            get
            {
                return true;
            }
        }

        #endregion

        /// <summary>
        /// Reports two own relays, matching the two relay entries that GetSubInfos creates.
        /// </summary>
        public override bool HasOwnRelays(out int Count)
        {
            Count = 2;
            return true;
        }

        /// <summary>
        /// Thrown by GetFilter when the shared event filter cannot be reached.
        /// </summary>
        public class CantLoadEventFilterTypeException : Exception { }

        /// <summary>
        /// Walks from Owner to Owner.Segment, then to the segment's controller node and its Info.
        /// It returns that Info's filter only when the Info implements IEventFilterHolder. A
        /// missing owner, a missing segment or an Info of another type each throws
        /// CantLoadEventFilterTypeException.
        /// </summary>
        private EventFilter GetFilter()
        {
            if (this.Owner == null)
            {
                throw new CantLoadEventFilterTypeException();
            }

            if (this.Owner.Segment != null)
            {
                SegmentControlTreeNode segmentController = this.Owner.Segment.GetSegmentController();

                if (segmentController.Info is IEventFilterHolder)
                {
                    return (segmentController.Info as IEventFilterHolder).GetEventFilter();
                }
                else
                {
                    throw new CantLoadEventFilterTypeException();
                }
            }
            else
            {
                throw new CantLoadEventFilterTypeException();
            }
        }

        /// <summary>
        /// Lists the children to create under this device, twelve in all, in this order. First come
        /// four trails numbered 1 to 4, each with a local partition equal to its number. Next come
        /// six local partitions numbered 1 to 6, each built with this device's number. Last come
        /// relays 1 and 2, both built with PartitionNumber.
        /// </summary>
        public override List<InfoDataInitializer> GetSubInfos(BaseCustomInfo context)
        {
            List<InfoDataInitializer> subinfos = new List<InfoDataInitializer>();

            for (int i = 1; i <= 4; ++i)
            {
                subinfos.Add(new TrailInitializer()
             {
                 InfoType = typeof(Trail.Info),
                 Number = i,
                 LocalPartition = i,
                 Title = LocString.KeyToString("@+BSheS-8_InfoID1193"),
                 Key = "ШС"
             });
            }

            for (int i = 1; i <= 6; ++i)
            {
                subinfos.Add(new Bshes8PartitionInfoDataInitializer(this.number)
                {
                    InfoType = typeof(Partition.Info),
                    Number = i,
                    Title = LocString.KeyToString("@+Локальный раздел"),
                    Key = "Локальный раздел"
                });
            }

            subinfos.Add(new RelayInitializer(this.PartitionNumber)
            {
                InfoType = typeof(Relays.Info),
                Number = 1,
                Title = LocString.KeyToString("@+RROPID1003"),
                Key = "Реле"
            });

            subinfos.Add(new RelayInitializer(this.PartitionNumber)
            {
                InfoType = typeof(Relays.Info),
                Number = 2,
                Title = LocString.KeyToString("@+RROPID1003"),
                Key = "Реле"
            });

            return subinfos;
        }

        /// <summary>
        /// Looks through the owner's child nodes for a relay whose LocalRelayType is UserGroup and
        /// whose Number equals the stored access value for the given index. Without an owner it
        /// returns at once and changes nothing. For index 1 a miss resets Access1 to 0 through the
        /// property setter, and for index 2 a miss throws ApplicationException. Any other index
        /// changes nothing.
        /// </summary>
        private void CheckAccess(int index)
        {
            if (Owner == null)
                return;

            bool isFind = false;
            foreach (var node in Owner.Nodes)
            {
                global::GarmeNex.Relays.Info relay = (node as CustomTreeNode).Info as global::GarmeNex.Relays.Info;

                if (relay != null)
                {
                    if (relay.LocalRelayType == (int)TypeELRO.UserGroup)
                    {
                        switch (index)
                        {
                            // A continue inside this switch moves on to the next node. A break
                            // only leaves the switch, so the scan goes on over the remaining nodes
                            // even after a match.
                            case 1:
                                if (relay.Number != access1)
                                {
                                    continue;
                                }
                                isFind = true;
                                break;
                            case 2:
                                if (relay.Number != access2)
                                {
                                    continue;
                                }
                                isFind = true;
                                break;
                        }
                    }
                }
            }

            // Example: access1 = 3 while the children hold user-group relays 1 and 2 only. isFind
            // stays false, Access1 becomes 0, the setter drops the programmed state, and the
            // original getter then returns 0.
            if (!isFind)
            {
                switch (index)
                {
                    case 1:
                        Access1 = 0;
                        break;
                    case 2:
                        throw new ApplicationException();
                }
            }
            return;
        }

        /// <summary>
        /// Clears only the list selected by AllowMode; mode 2 and unknown modes clear nothing.
        /// </summary>
        public void AllowClear()
        {
            switch (AllowMode)
            {
                case 1:
                    AllowPartitions1.Clear();
                    break;
                case 2:
                    break;
                case 3:
                    AllowPartitions.Clear();
                    break;
            }
        }

        /// <summary>
        /// The deny side has no storage in this class. This method and SetDenyList do nothing,
        /// GetDenyList hands out a new empty list on each call, and IsDenyShow returns false.
        /// </summary>
        public void DenyClear() { }

        public int GetLocalMode()
        {
            return this.LocalMode;
        }

        public bool IsDenyShow()
        {
            return false;
        }

        /// <summary>
        /// Returns the selected list object itself, so changes made to it reach the device. In mode
        /// 2 or an unknown mode it returns a new empty list, and anything added to that is not
        /// kept.
        /// </summary>
        public NotifyList<IndicatedItem> GetAllowList()
        {
            switch (AllowMode)
            {
                case 1:
                    return AllowPartitions1;
                case 2:
                    return new NotifyList<IndicatedItem>();
                case 3:
                    return AllowPartitions;
            }

            return new NotifyList<IndicatedItem>();
        }

        public NotifyList<IndicatedItem> GetDenyList()
        {
            return new NotifyList<IndicatedItem>();
        }

        /// <summary>
        /// Builds the list of local partitions that something under this device uses. Child nodes
        /// are split into partition nodes keyed by Info.Number, device nodes and relay output
        /// nodes; two partition nodes with the same number make Dictionary.Add throw. Each device,
        /// then each relay, adds the partition matching its LocalPartition and removes it from the
        /// dictionary. A partition therefore appears once, in order of first use, and unused ones
        /// are left out.
        /// </summary>
        public List<CustomTreeNode> GetAllList()
        {
            List<DeviceTreeNode> deviceNodes = new List<DeviceTreeNode>();
            List<RelayOutputNode> relayNodes = new List<RelayOutputNode>();
            Dictionary<int, CustomTreeNode> partitions = new Dictionary<int, CustomTreeNode>();

            foreach (CustomTreeNode node in this.Owner.Nodes)
            {
                if (node is LocalPartitionTreeNode)
                {
                    partitions.Add(node.Info.Number, node);
                }
                else
                {
                    if (node is DeviceTreeNode)
                    {
                        deviceNodes.Add(node as DeviceTreeNode);
                    }
                    else
                    {
                        if (node is RelayOutputNode)
                        {
                            relayNodes.Add(node as RelayOutputNode);
                        }
                    }
                }
            }

            {
                List<CustomTreeNode> result = new List<CustomTreeNode>();
                // ищем подчиненные устройства
                foreach (DeviceTreeNode deviceNode in deviceNodes)
                {
                    int localPartitionNumber = deviceNode.GetDeviceInfo().LocalPartition;

                    // Example: partitions 1, 2 and 3, one device on 2 and relays on 2 and 3 give
                    // the result [2, 3]. Partition 1 is never reached.
                    if (partitions.ContainsKey(localPartitionNumber))
                    {
                        result.Add(partitions[localPartitionNumber]);
                        partitions.Remove(localPartitionNumber);
                    }
                }

                // ищем подчиненных реле
                foreach (RelayOutputNode deviceNode in relayNodes)
                {
                    int localPartitionNumber = ((Relays.Info)deviceNode.Info).LocalPartition;

                    if (partitions.ContainsKey(localPartitionNumber))
                    {
                        result.Add(partitions[localPartitionNumber]);
                        partitions.Remove(localPartitionNumber);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Replaces the contents of the selected list with the given items but keeps the same list
        /// object. Mode 2 and unknown modes ignore the input.
        /// </summary>
        public void SetAllowList(NotifyList<IndicatedItem> allowList)
        {
            switch (AllowMode)
            {
                case 1:
                    AllowPartitions1.Clear();
                    AllowPartitions1.AddRange(allowList);
                    break;
                case 2:
                    break;
                case 3:
                    AllowPartitions.Clear();
                    AllowPartitions.AddRange(allowList);
                    break;
            }
        }

        public void SetDenyList(NotifyList<IndicatedItem> denyList) { }

        /// <summary>
        /// No items are blocked; a new empty list is returned on each call.
        /// </summary>
        public IEnumerable<Guid> GetBlockedItems()
        {
            return new List<Guid>();
        }

        public bool ShowDeviceInConfigurator()
        {
            return false;
        }

        /// <summary>
        /// The caption starts from TextDecorator's text for the owner node. Mode 1 appends the
        /// indication label, picking one of the display names of Razdels1 and Trais1 by whether
        /// IndicationModeRED1 equals SwitchRedMode.atBoardWithTraits. Mode 3 appends the Razdels
        /// label, and mode 2 and unknown modes return the plain text.
        /// </summary>
        public string GetCaption()
        {
            string title = Engine.Utils.TextGenerators.TextDecorator.Run(Owner);

            switch (AllowMode)
            {
                case 1:
                    return string.Format("{0}: {1} - {2}", title, (LocString.KeyToString("@+KS_InfoID150-")), (IndicationModeRED1 == (byte)SwitchRedMode.atBoardWithTraits) 
                        ? LocString.KeyToString("@+Шлейфы для индикации") : LocString.KeyToString("@+KS_InfoID970"));
                case 2:
                    return title;
                case 3:
                    return string.Format("{0}: {1} - {2}", title, LocString.KeyToString("@+KS_InfoID194-"), LocString.KeyToString("@+KS_InfoID1081"));
            }

            return title;
        }

        public string GetAllowText()
        {
            return LocString.KeyToString("@+IndicatedPartitions");
        }

        public string GetDenyText()
        {
            return "";
        }

        public string GetAllListText()
        {
            return LocString.KeyToString("@+AllListPartitions");
        }

        public bool Enabled()
        {
            return true;
        }

        public bool IsAutoAddAllowListEnabled()
        {
            return false;
        }

        /// <summary>
        /// Removes items whose tree node cannot be found by Guid, or whose Info reports no related
        /// elements below it. Items are collected first and removed in a second pass, so the list
        /// is not changed while it is being enumerated.
        /// </summary>
        private static void Clean(NotifyList<IndicatedItem> items)
        {
            Engine.DataController controller = Engine.ApplicationManager.Instance.GetDataController();

            List<IndicatedItem> itemsToDelete = new List<IndicatedItem>();

            foreach (IndicatedItem source in items)
            {
                CustomTreeNode node = controller.GetNode(null, source.Guid);
                if (node == null || !node.Info.GetRelatedElementsDown().Any())
                {
                    itemsToDelete.Add(source);
                }
            }

            foreach (IndicatedItem toDelete in itemsToDelete)
            {
                items.Remove(toDelete);
            }

            itemsToDelete.Clear();
        }

        /// <summary>
        /// Prunes both partition lists regardless of AllowMode.
        /// </summary>
        public void Clean()
        {
            Clean(AllowPartitions);
            Clean(AllowPartitions1);
        }

        #region IProximity Members

        /// <summary>
        /// Exactly one proximity slot; the 1-based index used by GetProximityMap and AddNodes
        /// therefore only reaches 1.
        /// </summary>
        public int GetProximityCount()
        {
            return 1;
        }

        /// <summary>
        /// Builds a fresh TableProximity_ver1 on every call and places a new row at index - 1, so
        /// index 1 maps to row 0. It returns that row cast with as, which yields null if the row is
        /// not a BaseMapProximity. Nothing is kept between calls.
        /// </summary>
        public BaseMapProximity GetProximityMap(int index)
        {
            DataMapTable table = new TableProximity_ver1();
            DataMapRow row = table.CreateRow();

            table.SetRow(index - 1, row);
            return row as BaseMapProximity;
        }

        /// <summary>
        /// Adds one child per proximity slot under the given tree node. The tag and the formatted
        /// label both use the 1-based number i + 1, the same numbering GetProximityMap expects.
        /// </summary>
        public void AddNodes(TreeNode parent)
        {
            for (int i = 0; i < GetProximityCount(); i++)
            {
                TreeNode node = parent.Nodes.Add(string.Format((LocString.KeyToString("@+ProximityKeyFormID1102")), (i + 1)));

                node.Tag = i + 1;
                node.ImageKey = "KeyDown";
                node.SelectedImageKey = "KeyDown";
            }
        }

        #endregion

        /// <summary>
        /// Resolves each Guid in AllowPartitions to a tree node through the data controller and
        /// skips those that no longer resolve. The nodes found are formatted by TextEditor, and
        /// with no controller the text is built from an empty list.
        /// </summary>
        private string SetRazdelsText()
        {
            DataController controller = Engine.ApplicationManager.Instance.GetDataController();
            List<CustomTreeNode> tempList = new List<CustomTreeNode>();

            if (controller != null)
            {
                foreach (IndicatedItem source in AllowPartitions)
                {
                    CustomTreeNode link = controller.GetNode(this, source.Guid);
                    if (link != null)
                    {
                        tempList.Add(link);
                    }
                }
            }

            return TextEditor.SetAllowDenyLinksText(tempList);
        }

        /// <summary>
        /// Same steps as SetRazdelsText but over AllowPartitions1; its result backs both Razdels1
        /// and Trais1.
        /// </summary>
        private string SetRazdels1Text()
        {
            DataController controller = Engine.ApplicationManager.Instance.GetDataController();
            List<CustomTreeNode> tempList = new List<CustomTreeNode>();

            if (controller != null)
            {
                foreach (IndicatedItem source in AllowPartitions1)
                {
                    CustomTreeNode link = controller.GetNode(this, source.Guid);
                    if (link != null)
                    {
                        tempList.Add(link);
                    }
                }
            }

            return TextEditor.SetAllowDenyLinksText(tempList);
        }

        /// <summary>
        /// Implements IEventFilterHolder by returning this device's own filter object. This may
        /// differ from the segment-level filter that the Filter* properties reach through
        /// GetFilter.
        /// </summary>
        public EventFilter GetEventFilter()
        {
            return eventFilter;
        }

        /// <summary>
        /// Hidden from the grid; replacing the object here also changes what GetEventFilter
        /// returns.
        /// </summary>
        [Browsable(false)]
        public EventFilter EventFilter
        {
            get
            {
                return eventFilter;
            }
            set
            {
                eventFilter = value;
            }
        }

        /// <summary>
        /// Returns 0 as the required firmware version.
        /// </summary>
        public override int GetRequiredKsgFirmwareVersion()
        {
            return 0;
        }

    }

}
