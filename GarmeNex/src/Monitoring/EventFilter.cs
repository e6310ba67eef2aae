/*
 * Holds a set of on/off switches for monitoring events, edited in a property grid and saved as
 * XML. Each public virtual property wraps a protected field of the same name. Every property
 * carries the same category and visibility conditions, plus its own localized caption, an ordering
 * number and a converter that shows the value as off or on.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Core.Attributes;
using Localization.Attributes;
using Core.Converters;
namespace GarmeNex.Monitoring {
    /// <summary>
    /// XmlSerializer writes the public read/write properties, not the protected fields. On reading,
    /// it creates the object first and then sets only the elements present, so a missing element
    /// keeps the field's initializer value.
    /// </summary>
    [Serializable]
    [XmlRootAttribute(Namespace = "GarmeNex.Monitoring")]
    public class EventFilter {
        /// <summary>
        /// Defaults to false, like every field here without an initializer; only filterAlarm,
        /// filterFireAlarm and filterTechnofaults start as true.
        /// </summary>
        protected bool filterGuardUnguard;
        /// <summary>
        /// Every property repeats these LocalMode and ViewMode conditions with the value "1" and
        /// the same category key; only the caption key and the order number differ between them.
        /// </summary>
        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLoc(LocName = "@+EventFilterID141")]
        [DisplayNameLoc(LocName = "@+IntegralCommunicatorID918")] [PropertyOrder(10)]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        public virtual bool FilterGuardUnguard {
            // Being virtual, both accessors can be overridden by a derived filter; the base
            // versions only read and write the field, with no validation or change notification.
            get { return filterGuardUnguard; }
            set { filterGuardUnguard = value; }
        }
        protected bool filterSbros;
        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLoc(LocName = "@+EventFilterID141")]
        [DisplayNameLoc(LocName = "@+KS_InfoID1021")] [PropertyOrder(20)]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        public virtual bool FilterSbros {
            get { return filterSbros; }
            set { filterSbros = value; }
        }
        /// <summary>
        /// Backs FilterGuardDelay further down, not the FilterAlarm property declared right after
        /// it.
        /// </summary>
        protected bool filterGuardDelay;
        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLoc(LocName = "@+EventFilterID141")]
        [DisplayNameLoc(LocName = "@+IntegralCommunicatorID797")] [PropertyOrder(30)]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        public virtual bool FilterAlarm {
            // Reads filterAlarm, which is declared below this property; field declaration order
            // does not matter in C#.
            get { return filterAlarm; }
            set { filterAlarm = value; }
        }
        /// <summary>
        /// Starts as true, so both a new filter and one read from XML without this element have it
        /// switched on.
        /// </summary>
        protected bool filterAlarm = true;

        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLoc(LocName = "@+EventFilterID141")]
        [DisplayNameLoc(LocName = "@+EventFilterID438")] [PropertyOrder(40)]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        public virtual bool FilterGuardDelay
        {
            get { return filterGuardDelay; }
            set { filterGuardDelay = value; }
        }
        /// <summary>
        /// Starts as true, like filterAlarm and filterTechnofaults; all the switches ordered 70 to
        /// 120 start off.
        /// </summary>
        protected bool filterFireAlarm = true;
        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLoc(LocName = "@+EventFilterID141")]
        [DisplayNameLoc(LocName = "@+EventFilterID879")] [PropertyOrder(50)]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        public virtual bool FilterFireAlarm
        {
            get { return filterFireAlarm; }
            set { filterFireAlarm = value; }
        }
        protected bool filterTechnofaults = true;
        /// <summary>
        /// Order value 60 places this switch between the ones ordered 50 and 70, because the grid
        /// sorts by these numbers rather than by declaration order.
        /// </summary>
        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLoc(LocName = "@+EventFilterID141")]
        [DisplayNameLoc(LocName = "@+EventFilterID1117")]
        [PropertyOrder(60)]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        public virtual bool FilterTechnofaults
        {
            get { return filterTechnofaults; }
            set { filterTechnofaults = value; }
        }
        /// <summary>
        /// Starts off and stays off unless the user or a saved file sets it.
        /// </summary>
        protected bool filterMalfunction;
        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLoc(LocName = "@+EventFilterID141")]
        [DisplayNameLoc(LocName = "@+EventFilterID651")] [PropertyOrder(70)]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        public virtual bool FilterMalfunction {
            get { return filterMalfunction; }
            set { filterMalfunction = value; }
        }
        protected bool filterProgramming;
        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLoc(LocName = "@+EventFilterID141")]
        [DisplayNameLoc(LocName = "@+KS_InfoID944")] [PropertyOrder(80)]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        public virtual bool FilterProgramming {
            get { return filterProgramming; }
            set { filterProgramming = value; }
        }
        protected bool filterSwitchOn;
        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLoc(LocName = "@+EventFilterID141")]
        [DisplayNameLoc(LocName = "@+EventFilterID322")] [PropertyOrder(90)]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        public virtual bool FilterSwitchOn {
            get { return filterSwitchOn; }
            set { filterSwitchOn = value; }
        }
        /// <summary>
        /// Shown with order 100, after the switch ordered 90 and before the two final ones at 110
        /// and 120.
        /// </summary>
        protected bool filterOutputActive;
        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLoc(LocName = "@+EventFilterID141")]
        [DisplayNameLoc(LocName = "@+IntegralCommunicatorID271")] [PropertyOrder(100)]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        public virtual bool FilterOutputActive {
            get { return filterOutputActive; }
            set { filterOutputActive = value; }
        }
        protected bool filterHacks;
        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLoc(LocName = "@+EventFilterID141")]
        [DisplayNameLoc(LocName = "@+EventFilterID307")]
        [PropertyOrder(110)]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        public virtual bool FilterHacks {
            get { return filterHacks; }
            set { filterHacks = value; }
        }
        /// <summary>
        /// The last switch in the grid, with order 120; like most fields here, it has no
        /// initializer and starts as false.
        /// </summary>
        protected bool filterAupt;
        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLoc(LocName = "@+EventFilterID141")]
        [DisplayNameLoc(LocName = "@+EventFilterID276")] [PropertyOrder(120)]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        public virtual bool FilterAupt
        {
            get { return filterAupt; }
            set { filterAupt = value; }
        }
    }
}
