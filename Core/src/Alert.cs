/*
 * Models an output device that either acts as an alert zone or switches up to three relay groups,
 * each group mapping a relay node Guid to a switch-on delay value. Alert keeps filters, normal
 * mode, duration limit and the three groups. Every change to a group goes through OnChange, which
 * drops programmed state and, in normal work for relay-group alerts, calls the Dropper hook for
 * each linked child entity. Setters of programmable values pass old and new values to
 * DropProgrammed before storing. AlertZone is a relay-group variant sorted by segment, and
 * AlertRelay only adds a stored management item event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Core.Attributes;
using Core.ConfigCreation;
using Core.DeviceTypes;
using Core.Managment;
using Localization.Attributes;
using Localization;

namespace Core
{
    /// <summary>
    /// Alert that also carries a management item event, set and read through the
    /// IManagmentItemEvent methods.
    /// </summary>
    public class AlertRelay : Alert, IManagmentItemEvent
    {
        /// <summary>
        /// Stays null until SetManagmentItemEvent is called.
        /// </summary>
        private ManagmentItemEvent managmentItemEvent;

        public ManagmentItemEvent GetManagmentItemEvent()
        {
            return managmentItemEvent;
        }

        public void SetManagmentItemEvent(ManagmentItemEvent itemEvent)
        {
            managmentItemEvent = itemEvent;
        }
    }

    public class AlertZone : Alert
    {
        /// <summary>
        /// Assigns fixed type and subtype codes and forces RelayGroup mode, overriding the base
        /// default of AlertZone, so OnChange will reach Dropper for instances of this class.
        /// </summary>
        protected AlertZone()
            : base()
        {
            type = 255;
            subType = 9;
            mode = AlertMode.RelayGroup;
        }

        /// <summary>
        /// Passes straight through to the base; the override exists only to attach its own
        /// attributes, making the number read-only in the property grid.
        /// </summary>
        [PropertyOrder(120)]
        [ReadOnly(true)]
        [DisplayNameLoc("@+AlertZoneID686")]
        [CategoryLoc("@+BaseRelayID87")]
        public override int Number
        {
            get
            {
                return base.Number;
            }
            set
            {
                base.Number = value;
            }
        }

        /// <summary>
        /// Returns 0 where Alert returns 3000, so zones get a lower type weight than plain alerts.
        /// </summary>
        public override int TypeWeight()
        {
            return 0;
        }

        /// <summary>
        /// Groups zones by segment: with segment number 2 and a base weight of 5 the result is
        /// 200000 + 2000 + 5 = 202005; with no owner or no segment only the base weight is
        /// returned.
        /// </summary>
        public override int ItemWeight()
        {
            if (Owner != null && Owner.Segment != null)
                return 200000 + Owner.Segment.Info.Number * 1000 + base.ItemWeight();
            return base.ItemWeight();
        }

        /// <summary>
        /// Matches only another AlertZone (or subclass) with the same Number; no other fields are
        /// compared.
        /// </summary>
        public override bool IsTheSame(BaseCustomInfo info)
        {
            if ((info is AlertZone) == false) return false;
            if (info.Number != Number) return false;
            return true;
        }
    }

    /// <summary>
    /// Output item that drives relay groups or serves as an alert zone; its groups report edits
    /// back through OnChange.
    /// </summary>
    [Serializable]
    public class Alert : BaseOutputInfo, IAlert, IContainRelayNormalMode
    {
        /// <summary>
        /// Тип оповещателя
        /// </summary>
        protected byte alertType;

        /// <summary>
        /// Группы реле, включаемые оповещателем (узел реле - задержка включения)
        /// </summary>
        protected Controls.SerializableDictionary<Guid, int> group1;
        protected Controls.SerializableDictionary<Guid, int> group2;
        protected Controls.SerializableDictionary<Guid, int> group3;

        /// <summary>
        /// Режим работы: группа реле или зона оповещения
        /// </summary>
        protected AlertMode mode;

        /// <summary>
        /// Текстовое описание оповещения
        /// </summary>
        protected string alerts;

        /// <summary>
        /// Варианты задержки включения (номер - текст)
        /// </summary>
        protected Dictionary<int, string> delays;

        /// <summary>
        /// FilterOn and FilterOff are kept mutually exclusive by their property setters, not by
        /// these fields.
        /// </summary>
        protected bool filterAlarm;
        protected bool filterFire;
        protected bool filterBrake;
        protected bool filterOn;
        protected bool filterOff;
        /// <summary>
        /// Exposed through NormalMode and LimitDuration, both hidden from the property browser.
        /// </summary>
        protected byte normalMode;
        protected byte limitDuration;

        /// <summary>
        /// Номер расширителя (радиосистема)
        /// </summary>
        protected int expanderNumber;

        /// <summary>
        /// Номер датчика (радиосистема)
        /// </summary>
        protected int sensorNumber;

        /// <summary>
        /// Starts in AlertZone mode with empty groups, an alert type of 32 and the localized "-"
        /// text.
        /// </summary>
        protected Alert()
        {
            alertType = 32;
            group1 = new Controls.SerializableDictionary<Guid, int>();
            group2 = new Controls.SerializableDictionary<Guid, int>();
            group3 = new Controls.SerializableDictionary<Guid, int>();
            mode = AlertMode.AlertZone;
            alerts = LocString.KeyToString("-");

            // Sixteen localized choices keyed 0 to 15; GetDelays hands out this same instance, so
            // callers see and can change these entries.
            delays = new Dictionary<int, string>();

            delays.Add(0, LocString.KeyToString("@+AlertID616"));
            delays.Add(1, LocString.KeyToString("@+AlertID850"));
            delays.Add(2, LocString.KeyToString("@+AlertID212"));
            delays.Add(3, LocString.KeyToString("@+AlertID240"));
            delays.Add(4, LocString.KeyToString("@+AlertID266"));
            delays.Add(5, LocString.KeyToString("@+AlertID290"));
            delays.Add(6, LocString.KeyToString("@+AlertID316"));
            delays.Add(7, LocString.KeyToString("@+AlertID342"));
            delays.Add(8, LocString.KeyToString("@+AlertID458"));
            delays.Add(9, LocString.KeyToString("@+AlertID514"));
            delays.Add(10, LocString.KeyToString("@+AlertID516"));
            delays.Add(11, LocString.KeyToString("@+AlertID666"));
            delays.Add(12, LocString.KeyToString("@+AlertID732"));
            delays.Add(13, LocString.KeyToString("@+AlertID816"));
            delays.Add(14, LocString.KeyToString("@+AlertID818"));
            delays.Add(15, LocString.KeyToString("@+AlertID824"));


            // All nine callbacks point at OnChange, so any add, clear or remove in any group drops
            // programmed state.
            group1.OnAdd = OnChange;
            group1.OnClear = OnChange;
            group1.OnRemove = OnChange;

            group2.OnAdd = OnChange;
            group2.OnClear = OnChange;
            group2.OnRemove = OnChange;

            group3.OnAdd = OnChange;
            group3.OnClear = OnChange;
            group3.OnRemove = OnChange;
        }

        /// <summary>
        /// Empty hook called by OnChange once per child linked entity; subclasses override it to
        /// act on that node.
        /// </summary>
        protected virtual void Dropper(Guid nodeGuid)
        {
        }

        /// <summary>
        /// DropProgrammed runs on every change, whatever the mode; the per-node Dropper calls
        /// happen only in NormalWork configuration mode and only when the alert is not in AlertZone
        /// mode.
        /// </summary>
        private void OnChange(object sender, Controls.SerializableDictionaryEventArgs<Guid, int> e)
        {
            DropProgrammed();

            if (ConfigModeSingle.GetMode() != ConfigCreation.Mode.NormalWork)
                return;

            if (mode == AlertMode.AlertZone) return;

            foreach (Guid nodeGuid in childLinkedEntities)
            {
                Dropper(nodeGuid);
            }
        }

        /// <summary>
        /// True only for a positive RelayGroup; zero or a negative value means the alert takes no
        /// part in logic.
        /// </summary>
        public override bool InLogiс()
        {
            return RelayGroup > 0;
        }

        /// <summary>
        /// Assigning a new dictionary here attaches no callbacks to it; RestoreData is what wires
        /// them.
        /// </summary>
        [Browsable(false)]
        public Controls.SerializableDictionary<Guid, int> Group1
        {
            get
            {
                return group1;
            }
            set
            {
                group1 = value;
            }
        }

        [Browsable(false)]
        public Controls.SerializableDictionary<Guid, int> Group2
        {
            get
            {
                return group2;
            }
            set
            {
                group2 = value;
            }
        }

        [Browsable(false)]
        public Controls.SerializableDictionary<Guid, int> Group3
        {
            get
            {
                return group3;
            }
            set
            {
                group3 = value;
            }
        }

        /// <summary>
        /// Re-attaches the group callbacks after the base restore, so edits to restored groups keep
        /// reaching OnChange.
        /// </summary>
        public override void RestoreData()
        {
            base.RestoreData();

            group1.OnAdd = OnChange;
            group1.OnClear = OnChange;
            group1.OnRemove = OnChange;

            group2.OnAdd = OnChange;
            group2.OnClear = OnChange;
            group2.OnRemove = OnChange;

            group3.OnAdd = OnChange;
            group3.OnClear = OnChange;
            group3.OnRemove = OnChange;
        }

        public override int TypeWeight()
        {
            return 3000;
        }

        /// <summary>
        /// Unlike the filter setters, setting the text does not call DropProgrammed.
        /// </summary>
        [Editor(typeof(attenstionEditor), typeof(UITypeEditor))]
        [DisplayNameLoc("@+StrelecBaseAlertRelayID386")]
        [PropertyOrder(140)]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        [DynamicPropertyFilter("Mode", "RelayGroup")]
        [CategoryLoc("@+BaseRelayID118")]
        public virtual string Alerts
        {
            get { return alerts; }
            set { alerts = value; }
        }

        [PropertyOrder(300)]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        [DynamicPropertyFilter("Mode", "RelayGroup")]
        [CategoryLoc("@+AlertID152")]
        [DisplayNameLoc("@+AlertID1143")]
        [TypeConverter(typeof(BoolTextConverter))]
        public bool FilterAlarm
        {
            get
            {
                return filterAlarm;
            }
            // DropProgrammed gets the old value before the field is overwritten; reversing the
            // order would pass the new value twice.
            set
            {
                DropProgrammed(filterAlarm, value);

                filterAlarm = value;
            }
        }

        [PropertyOrder(310)]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        [DynamicPropertyFilter("Mode", "RelayGroup")]
        [CategoryLoc("@+AlertID152")]
        [DisplayNameLoc("@+AlertID885")]
        [TypeConverter(typeof(BoolTextConverter))]
        public bool FilterFire
        {
            get
            {
                return filterFire;
            }
            set
            {
                DropProgrammed(filterFire, value);

                filterFire = value;
            }
        }

        [PropertyOrder(320)]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        [DynamicPropertyFilter("Mode", "RelayGroup")]
        [CategoryLoc("@+AlertID152")]
        [DisplayNameLoc("@+Relays_InfoID650")]
        [TypeConverter(typeof(BoolTextConverter))]
        public bool FilterBrake
        {
            get
            {
                return filterBrake;
            }
            set
            {
                DropProgrammed(filterBrake, value);

                filterBrake = value;
            }
        }

        [PropertyOrder(330)]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        [DynamicPropertyFilter("Mode", "RelayGroup")]
        [CategoryLoc("@+AlertID152")]
        [DisplayNameLoc("@+proxyID312")]
        [TypeConverter(typeof(BoolTextConverter))]
        public bool FilterOn
        {
            get
            {
                return filterOn;
            }
            set
            {
                DropProgrammed(filterOn, value);

                filterOn = value;
                // The opposite flag is cleared through its field, so no DropProgrammed call is
                // made for it; setting false leaves FilterOff untouched.
                if (value) filterOff = false;
            }
        }

        [PropertyOrder(340)]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        [DynamicPropertyFilter("Mode", "RelayGroup")]
        [CategoryLoc("@+AlertID152")]
        [DisplayNameLoc("@+AlertID1069")]
        [TypeConverter(typeof(BoolTextConverter))]
        public bool FilterOff
        {
            get
            {
                return filterOff;
            }
            set
            {
                DropProgrammed(filterOff, value);

                filterOff = value;
                // Mirror of FilterOn: with FilterOn true, setting FilterOff to true leaves
                // FilterOff true and FilterOn false.
                if (value) filterOn = false;
            }
        }

        [PropertyOrder(410)]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        [DynamicPropertyFilter("Mode", "RelayGroup")]
        [CategoryLoc("@+RelayID30")]
        [DisplayNameLoc("@+AlertID1075")]
        [TypeConverter(typeof(LRTextSwitcherConverter))]
        [Browsable(false)]
        public byte NormalMode
        {
            get { return normalMode; }
            // Old value is handed to DropProgrammed before the assignment, as in the filter
            // setters.
            set { DropProgrammed(normalMode, value); normalMode = value; }
        }

        /// <summary>
        /// Reports NormalMode for IContainRelayNormalMode.
        /// </summary>
        public byte GetRelayNormalMode()
        {
            return NormalMode;
        }

        [PropertyOrder(520)]
        [DynamicPropertyByViewmode("ViewMode", "4")]
        [DynamicPropertyFilter("Mode", "RelayGroup")]
        [CategoryLoc("@+RelayID33")]
        [DisplayNameLoc("@+AlertID754")]
        [TypeConverter(typeof(TimeDurationConverter))]
        [Browsable(false)]
        public byte LimitDuration
        {
            get { return limitDuration; }
            set { DropProgrammed(limitDuration, value); limitDuration = value; }
        }

        /// <summary>
        /// Changing the mode here or by SetMode does not drop programmed state and does not rewire
        /// the groups.
        /// </summary>
        [ReadOnly(true)]
        [DisplayNameLoc("@+AlertID982")]
        [CategoryLoc("@+Отладка")]
        public AlertMode Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
            }
        }

        [ReadOnly(true)]
        [DisplayNameLoc("@+BaseRelayID1119")]
        [CategoryLoc("@+Отладка")]
        public byte AlertType
        {
            get { return alertType; }
            set { alertType = value; }
        }

        /// <summary>
        /// Indexes are 1-based: 1 to 3 return the live group dictionaries, any other index returns
        /// null.
        /// </summary>
        public IDictionary<Guid, int> GetGroup(int index)
        {
            switch (index)
            {
                case 1:
                    return group1;
                case 2:
                    return group2;
                case 3:
                    return group3;
            }
            return null;
        }

        public void SetMode(AlertMode newMode)
        {
            mode = newMode;
        }

        public AlertMode GetMode()
        {
            return mode;
        }

        /// <summary>
        /// Returns the live dictionary built in the constructor, not a copy.
        /// </summary>
        public IDictionary<int, string> GetDelays()
        {
            return delays;
        }

        /// <summary>
        /// Goes through the virtual Alerts property, so a subclass override of it is honored.
        /// </summary>
        public void SetTextValue(string title)
        {
            Alerts = title;
        }

        public void SetRelayGroup(int rrelayGroup)
        {
            RelayGroup = rrelayGroup;
        }

        /// <summary>
        /// Read-only in the grid but settable from code; Copy does not carry this value or
        /// SensorNumber over.
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder(615)]
        [DisplayNameLoc("@+BaseStreletcInfoID724")]
        [CategoryLoc("@+Отладка")]
        public int ExpanderNumber
        {
            get { return expanderNumber; }
            set { expanderNumber = value; }
        }

        [ReadOnly(true)]
        [PropertyOrder(620)]
        [DisplayNameLoc("@+AlertID728")]
        [CategoryLoc("@+Отладка")]
        public int SensorNumber
        {
            get { return sensorNumber; }
            set { sensorNumber = value; }
        }

        /// <summary>
        /// Copies from another Alert under a holder taken from ConfigModeSingle and released when
        /// the using block ends; a source that is not an Alert leaves this object unchanged. Mode,
        /// alert type, text, normal mode, limit duration, expander and sensor numbers are not
        /// copied.
        /// </summary>
        public override void Copy(BaseOutputInfo info)
        {
            using (ModeHolder holder = ConfigModeSingle.GetHolder())
            {
                Alert item = info as Alert;
                if (item == null)
                    return;

                RelayGroup = item.RelayGroup;
                FilterAlarm = item.FilterAlarm;
                FilterBrake = item.FilterBrake;
                FilterFire = item.FilterFire;
                // FilterOff is set before FilterOn, so a source with both flags true ends up here
                // with only FilterOn true.
                FilterOff = item.FilterOff;
                FilterOn = item.FilterOn;

                // Runs over groups 1, 2 and 3; the Clear and each Add go through the wired
                // callbacks, so OnChange can run several times during one copy.
                for (int i = 1; i < 4; i++)
                {
                    IDictionary<Guid, int> srcGroup = item.GetGroup(i);
                    GetGroup(i).Clear();
                    foreach (KeyValuePair<Guid, int> pair in srcGroup)
                    {

                        GetGroup(i).Add(pair.Key, pair.Value);
                    }
                }

                // A fresh array is made so the two items do not share raw bytes; when the source
                // has none, this item keeps its own RawData.
                if (item.RawData != null)
                {
                    RawData = new byte[item.RawData.Length];
                    Array.Copy(item.RawData, RawData, item.RawData.Length);
                }
                // Set through the fields directly, bypassing any property logic.
                additionalParamsBlockNumber = item.AdditionalParamsBlockNumber;
                additionalParamsTableNumber = item.AdditionalParamsTableNumber;
            }
        }
    }
}
