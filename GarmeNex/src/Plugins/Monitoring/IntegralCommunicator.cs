/*
 * Holds the event filters and the allowed-partition list of a communicator, shown in a property
 * grid and serialized with it. Every filter setter and every add, clear or remove on
 * AllowPartitions ends in FilterDropper, which calls DropProgrammed and passes this object to the
 * data controller's Reselect. The IAllowDenyInfo members work on the allow list only: the deny
 * side is empty and its setters do nothing. The editor class gives Razdels a modal button that
 * raises a configurator LinkProperty event instead of editing text. Clean removes allowed
 * partitions whose nodes can no longer be found.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using Core;
using Core.Attributes;
using Core.Common;
using Core.Controls;
using Core.Converters;
using Core.DeviceTypes;
using Core.tree;
using Core.Visualizer;
using Engine;
using Engine.Utils.TextGenerators;
using Localization;
using Localization.Attributes;
using GarmeNex.Plugins.Monitoring.Strelets_monitoring;

namespace GarmeNex.Plugins.Monitoring
{
    public class IntegralCommunicator : BaseCommunicator, IAllowDenyInfo, IGarbage
    {
        /// <summary>
        /// Starting text only; the Razdels getter replaces it with text built from this object on
        /// every read.
        /// </summary>
        protected string razdels = LocString.KeyToString("@+BSheS-8_InfoID59");

        /// <summary>
        /// Flags behind the Filter properties below: Alarm, FireAlarm, Technofaults and Aupt start
        /// as true, and the other eight start as false.
        /// </summary>
        protected bool filterGuardUnguard;
        protected bool filterAlarm = true;
        protected bool filterSbros;
        protected bool filterGuardDelay;
        protected bool filterFireAlarm = true;
        protected bool filterTechnofaults = true;
        protected bool filterMalfunction;
        protected bool filterProgramming;
        protected bool filterSwitchOn;
        protected bool filterOutputActive;
        protected bool filterHacks;
        protected bool filterAupt = true;
        /// <summary>
        /// Partitions allowed for this communicator. The handlers attached in the constructor and
        /// in RestoreData route each add, clear or remove to AllowPartitionsChanged.
        /// </summary>
        public NotifyList<IndicatedItem> AllowPartitions = new NotifyList<IndicatedItem>();

        /// <summary>
        /// Attaches the list handlers, then sets the base control values: control frequency 0,
        /// segment control frequency 2, and the three control flags off.
        /// </summary>
        protected IntegralCommunicator()
        {
            //Инициализаяция списка разделов ИП
            AllowPartitions.OnAdd = AllowPartitionsChanged;
            AllowPartitions.OnClear = AllowPartitionsChanged;
            AllowPartitions.OnRemove = AllowPartitionsChanged;

            control_freq = 0;
            segment_control_freq = 2;
            control_DV = false;
            control_OP = false;
            Control_RP = false;

            SystemTypes = LocString.KeyToString("@+IntegralCommunicatorID1055");
        }

        /// <summary>
        /// The same three handlers as in the constructor are attached again after base.RestoreData
        /// has run, so list changes made after a restore still reach AllowPartitionsChanged.
        /// </summary>
        public override void RestoreData()
        {
            base.RestoreData();

            //Инициализаяция списка разделов ИП
            AllowPartitions.OnAdd = AllowPartitionsChanged;
            AllowPartitions.OnClear = AllowPartitionsChanged;
            AllowPartitions.OnRemove = AllowPartitionsChanged;
        }

        /// <summary>
        /// The sender and event arguments are not used. The handler runs FilterDropper and then
        /// requests one more Reselect of this object.
        /// </summary>
        protected virtual void AllowPartitionsChanged(object sender, NotifyListEventArgs<IndicatedItem> e)
        {
            FilterDropper();
            ApplicationManager.Instance.GetDataController().Reselect(this);
        }

        /// <summary>
        /// Shared end point of all twelve filter setters and of the list handler. It discards
        /// programmed state through DropProgrammed, then hands this object to the data controller's
        /// Reselect.
        /// </summary>
        protected virtual void FilterDropper()
        {
            DropProgrammed();
            ApplicationManager.Instance.GetDataController().Reselect(this);
        }

        public static string TypeDescription()
        {
            return LocString.KeyToString("@+IntegralCommunicatorID553");
        }

        /// <summary>
        /// Read-only debug text that is set once in the constructor. XmlIgnore keeps it out of
        /// serialized data, so after loading it comes from the constructor again.
        /// </summary>
        [PropertyOrder(100)]
        [CategoryLoc("@+Отладка")]
        [ReadOnly(true)]
        [DisplayNameLoc("@+IntegralBshesCommunicatorID1133")]
        [DescriptionLoc("@+IntegralCommunicatorID1134")]
        [XmlIgnore]
        public string SystemTypes { get; set; }

        /// <summary>
        /// Every Filter property stores its flag and then calls FilterDropper, even when the new
        /// value equals the old one. Their PropertyOrder values run from 10 (FilterGuardUnguard) to
        /// 120 (FilterAupt) in steps of 10, with FilterSbros at 20 ahead of FilterAlarm at 30.
        /// </summary>
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLoc("@+EventFilterID141")]
        [PropertyOrder(10)]
        [DynamicPropertyFilter("LocalMode", "1")]
        [DisplayNameLoc("@+IntegralCommunicatorID918")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        public bool FilterGuardUnguard
        {
            get
            {
                return filterGuardUnguard;
            }
            set
            {
                // The flag is assigned before FilterDropper runs, so DropProgrammed and Reselect
                // already see the new value; the other eleven setters follow the same order.
                filterGuardUnguard = value;
                FilterDropper();
            }
        }

        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLoc("@+EventFilterID141")]
        [DisplayNameLoc("@+KS_InfoID1021")]
        [PropertyOrder(20)]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        public bool FilterSbros
        {
            get
            {
                return filterSbros;
            }
            set
            {
                filterSbros = value;
                FilterDropper();
            }
        }

        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLoc("@+EventFilterID141")]
        [DisplayNameLoc("@+IntegralCommunicatorID797")]
        [PropertyOrder(30)]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        public bool FilterAlarm
        {
            get
            {
                return filterAlarm;
            }
            set
            {
                filterAlarm = value;
                FilterDropper();
            }
        }

        [PropertyOrder(40)]
        [CategoryLoc("@+EventFilterID141")]
        [DisplayNameLoc("@+EventFilterID438")]
        [DynamicPropertyFilter("LocalMode", "1")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        public bool FilterGuardDelay
        {
            get
            {
                return filterGuardDelay;
            }
            set
            {
                filterGuardDelay = value;
                FilterDropper();
            }
        }

        [CategoryLoc("@+EventFilterID141")]
        [PropertyOrder(50)]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [DynamicPropertyFilter("LocalMode", "1")]
        [DisplayNameLoc("@+EventFilterID879")]
        public bool FilterFireAlarm
        {
            get
            {
                return filterFireAlarm;
            }
            set
            {
                filterFireAlarm = value;
                FilterDropper();
            }
        }

        [DisplayNameLoc("@+EventFilterID1117")]
        [CategoryLoc("@+EventFilterID141")]
        [PropertyOrder(60)]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        public bool FilterTechnofaults
        {
            get
            {
                return filterTechnofaults;
            }
            set
            {
                filterTechnofaults = value;
                FilterDropper();
            }
        }

        [DynamicPropertyFilter("LocalMode", "1")]
        [DisplayNameLoc("@+EventFilterID651")]
        [PropertyOrder(70)]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLoc("@+EventFilterID141")]
        public bool FilterMalfunction
        {
            get
            {
                return filterMalfunction;
            }
            set
            {
                filterMalfunction = value;
                FilterDropper();
            }
        }

        [CategoryLoc("@+EventFilterID141")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [DynamicPropertyFilter("LocalMode", "1")]
        [DisplayNameLoc("@+KS_InfoID944")]
        [PropertyOrder(80)]
        public bool FilterProgramming
        {
            get
            {
                return filterProgramming;
            }
            set
            {
                filterProgramming = value;
                FilterDropper();
            }
        }

        [CategoryLoc("@+EventFilterID141")]
        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [DisplayNameLoc("@+EventFilterID322")]
        [PropertyOrder(90)]
        public bool FilterSwitchOn
        {
            get
            {
                return filterSwitchOn;
            }
            set
            {
                filterSwitchOn = value;
                FilterDropper();
            }
        }

        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLoc("@+EventFilterID141")]
        [DisplayNameLoc("@+IntegralCommunicatorID271")]
        [PropertyOrder(100)]
        public bool FilterOutputActive
        {
            get
            {
                return filterOutputActive;
            }
            set
            {
                filterOutputActive = value;
                FilterDropper();
            }
        }

        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [CategoryLoc("@+EventFilterID141")]
        [DisplayNameLoc("@+EventFilterID307")]
        [PropertyOrder(110)]
        public bool FilterHacks
        {
            get
            {
                return filterHacks;
            }
            set
            {
                filterHacks = value;
                FilterDropper();
            }
        }

        [CategoryLoc("@+EventFilterID141")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [DisplayNameLoc("@+EventFilterID276")]
        [PropertyOrder(120)]
        public bool FilterAupt
        {
            get
            {
                return filterAupt;
            }
            set
            {
                filterAupt = value;
                FilterDropper();
            }
        }

        /// <summary>
        /// Text of the allowed partitions, rebuilt by TextEditor.SetAllowDenyLinksText from this
        /// object on each get and right after each set. An assigned string is therefore never kept,
        /// and the list is changed through the editor dialog instead. XmlIgnore leaves the public
        /// AllowPartitions field as the serialized form.
        /// </summary>
        [CategoryLoc("@+IntegralCommunicatorID169")]
        [DisplayNameLoc("@+KS_InfoID1081")]
        [DescriptionLoc("@+IntegralCommunicatorID1164")]
        [XmlIgnore]
        [Editor(typeof(editor), typeof(UITypeEditor))]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [DynamicPropertyFilter("LocalMode", "1")]
        public string Razdels
        {
            get
            {
                razdels = TextEditor.SetAllowDenyLinksText(this);
                return razdels;
            }
            set
            {
                razdels = value;
                razdels = TextEditor.SetAllowDenyLinksText(this);
            }
        }

        /// <summary>
        /// Only the allow side holds data, so this empties every partition link of this object.
        /// </summary>
        public void AllowClear()
        {
            AllowPartitions.Clear();
        }

        /// <summary>
        /// The deny side is unused. DenyClear and SetDenyList do nothing, and IsDenyShow reports
        /// false. GetDenyList returns a new empty list on each call, so anything added to it is not
        /// kept.
        /// </summary>
        public void DenyClear()
        { }

        public bool IsDenyShow()
        {
            return false;
        }

        public NotifyList<IndicatedItem> GetAllowList()
        {
            return AllowPartitions;
        }

        public NotifyList<IndicatedItem> GetDenyList()
        {
            return new NotifyList<IndicatedItem>();
        }

        /// <summary>
        /// Candidates are the partitions the data controller lists for the owner's Guid, so Owner
        /// must be set before this is called.
        /// </summary>
        public virtual List<CustomTreeNode> GetAllList()
        {
            return ApplicationManager.Instance.GetDataController().GetPartitionsBySegment(Owner.Guid);
        }

        /// <summary>
        /// Replaces the allowed partitions with the given ones in their order; clearing first means
        /// no earlier entry remains.
        /// </summary>
        public void SetAllowList(NotifyList<IndicatedItem> allowList)
        {
            AllowPartitions.Clear();
            AllowPartitions.AddRange(allowList);
        }

        public void SetDenyList(NotifyList<IndicatedItem> denyList)
        { }

        /// <summary>
        /// Nothing is blocked: each call returns a new empty list.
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
        /// The caption is the owner text from TextDecorator, a colon, the first localized text, a
        /// dash and the second localized text.
        /// </summary>
        public string GetCaption()
        {
            return string.Format("{0}: {1} - {2}", TextDecorator.Run(Owner), LocString.KeyToString("@+IntegralCommunicatorID169-"), LocString.KeyToString("@+KS_InfoID1081"));
        }

        public string GetAllowText()
        {
            return LocString.KeyToString("@+AllowPartitions");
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

        /// <summary>
        /// Auto-adding to the allow list is off, and ShowDeviceInConfigurator reports false, while
        /// Enabled always reports true.
        /// </summary>
        public bool IsAutoAddAllowListEnabled()
        {
            return false;
        }

        /// <summary>
        /// Removes allowed partitions for which dataController.GetNode returns null. For example,
        /// with three entries of which one has no node, only that one is removed.
        /// </summary>
        public void Clean()
        {
            DataController dataController = ApplicationManager.Instance.GetDataController();

            // Stale entries are gathered first and removed in a second loop, so AllowPartitions is
            // not changed while the first loop enumerates it.
            List<IndicatedItem> itemsToDelete = new List<IndicatedItem>();

            foreach (IndicatedItem partition in AllowPartitions)
            {
                if (dataController.GetNode(this, partition.Guid) == null)
                {
                    itemsToDelete.Add(partition);
                }
            }

            foreach (IndicatedItem partition in itemsToDelete)
            {
                AllowPartitions.Remove(partition);
            }
        }

        /// <summary>
        /// The firmware version reported to the base class is fixed at 1.
        /// </summary>
        public override int GetRequiredKsgFirmwareVersion()
        {
            return 1;
        }
    }

    /// <summary>
    /// Property-grid editor for Razdels. GetEditStyle returns Modal whenever a context is given,
    /// and EditValue raises a LinkProperty configurator event when the edited instance implements
    /// IAllowDenyInfo.
    /// </summary>
    class editor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && provider != null && context.Instance is IAllowDenyInfo)
            {
                LowEventManager.Instance.ReiseConfigurator(EventType.LinkProperty, context.Instance);
            }
            // UITypeEditor.EditValue returns the value it was given, so the property text stays as
            // it was; any change is made by the configurator on the instance.
            return base.EditValue(context, provider, value);
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                return UITypeEditorEditStyle.Modal;
            }
            // Without a context the base style applies, which for UITypeEditor is None.
            return base.GetEditStyle(context);
        }
    }
}
