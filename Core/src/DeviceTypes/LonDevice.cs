/*
 * Describes an abstract LON-bus device in the configuration tree, with defaults set in the
 * constructor and settings shown in a property grid through the attributes on each property. Most
 * setters that change programmable settings first pass the old and new value to DropProgrammed and
 * only then store the new value. The previous address is saved in two parts: the type name
 * recreates an empty address object, and the saved text is then loaded into it. This means the
 * type property has to be set before the address text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Core.Attributes;
using Core.tree;
using Localization.Attributes;
using Localization;
namespace Core.DeviceTypes
{
    [Serializable]
    public abstract class LonDevice:DeviceCustomInfo
    {
        /// <summary>
        /// Ключи зарегистрированных плагинами приборов типа type (их можно добавить в дерево).
        /// </summary>
        public static ICollection<string> GetPossibleVisualisers(Type type)
        {
            // Keeps factory entries whose value type is the given type, or a subclass of it, and
            // is not abstract, then returns their keys as a new list.
            return DevFactory.Instance.GetCustomInfos()
                .Where(info => type.IsAssignableFrom(info.Value) && !info.Value.IsAbstract)
                .Select(info => info.Key)
                .ToList();
        }

        /// <summary>
        /// These defaults match what the ControlFreq and SegmentControlFreq setters store for most
        /// device types, which is 2.
        /// </summary>
        protected LonDevice()
        {
            control_OP = true;
            control_RP = true;
            control_FLT = true;
            ban_FLT = true;
            control_freq = 2;
            segment_control_freq = 2;
            isNeedSetAddress = true;
            // The description strings are localized once, when the object is built, so they do not
            // follow a later language change.
            descrControlFreq = LocString.KeyToString("LonDeviceID1053");
            descrSegmentControlFreq = LocString.KeyToString("LonDeviceID1064");
            lineType = 2;
            adapterType = Device.LON_STRING;
            addresType = LonCustomAddres.STRING_ID;
        }
        [ReadOnly(true)]
        [DisplayNameLoc("LonDeviceID1043")]
        [XmlIgnore]
        [Browsable(true)]
        [CategoryLoc("Отладка")]
        public override IAddres Addres {get{ return addres; }set{ addres= value; }}

        [CategoryLoc("Отладка")]
        [PropertyOrder(2)]
        [Browsable(true)]
        [DisplayNameLoc("LonDeviceID1090")]
        [ReadOnly(true)]
        [XmlIgnore]
        public IAddres OldAddres { get { return oldAddres; } set { oldAddres = value; } }
        [Browsable(false)]
        public string OldSerialazableAddresType
        {
            // The assembly-qualified name allows Type.GetType to find the type again; the setter
            // needs a public parameterless constructor, and Activator throws if the name cannot be
            // resolved.
            get { return OldAddres == null ? null : OldAddres.GetType().AssemblyQualifiedName; }
            set { if(value != null) OldAddres = (IAddres)Activator.CreateInstance(global::System.Type.GetType(value)); }
        }
        [Browsable(false)]
        public string OldSerialazableAddres
        {
            get
            {
                // The text is written only for imported devices. Otherwise it is an empty string,
                // which the setter ignores, so the address keeps its default state.
                return oldAddres != null && WasImported ? oldAddres.Save() : string.Empty;
            }
            set
            {
                // Loads nothing unless OldSerialazableAddresType has already created oldAddres.
                if (!string.IsNullOrEmpty(value) && oldAddres != null) oldAddres.Load(value);
            }
        }
        /// <summary>
        /// Adds the Guid of the partition node whose number matches partitionNumber. For example,
        /// partitionNumber 3 finds the first LonPartitionTreeNode in the owner's segment with
        /// Info.Number 3. A value of 0 or less, a missing segment or no matching partition returns
        /// the base list unchanged.
        /// </summary>
        public override IEnumerable<Guid> GetRelatedElementsUp()
        {
            List<Guid> relatedElements = new List<Guid>(base.GetRelatedElementsUp());
            if (partitionNumber > 0)
            {
                var segment = owner.Segment;
                if (segment == null) return relatedElements;

                var lonPart = segment.Nodes.OfType<LonPartitionTreeNode>().FirstOrDefault(lonPart1 => lonPart1.Info.Number == partitionNumber);
                if (lonPart == null) return relatedElements;

                relatedElements.Add(lonPart.Guid);
            }
            return relatedElements;
        }


        [Browsable(false)]
        [XmlIgnore]
        public override BaseCustomInfo Parent
        {
            get { return parent; }
            // Copies the parent's AdapterName, so the value must not be null.
            set { parent = value; adapterName = parent.AdapterName; }
        }
        [DisplayNameLoc("LonDeviceID238")]
        [CategoryLoc("BaseRelayID87")]
        [PropertyOrder(125)]
        [DescriptionLoc("LonDeviceID239")]
        public virtual string NidAddres
        {
            // Shows a localized placeholder when there is no address or no NID; otherwise the NID
            // bytes are formatted by ArrayToString.
            get { return addres == null || addres.GetNID() == null ? LocString.KeyToString("LonDeviceID679") : ArrayToString(addres.GetNID()); }
        }

        [XmlIgnore]
        [Browsable(false)]
        public bool EnableMAC
        {
            // True only for the device type with subtype 3; the DynamicPropertyFilter on MacAddres
            // uses it to show the MAC row.
            get { return type == (byte)LonDeviceType.dtLonDeviceTypeDevice && subType == 3; }
        }
        [ReadOnly(true)]
        [CategoryLoc("BaseRelayID87")]
        [DynamicPropertyFilter("EnableMAC", "True")]
        [DisplayNameLoc("MAC")]
        [PropertyOrder(125)]
        [DescriptionLoc("MAC описание")]
        public string MacAddres
        {
            // A null or empty MAC is shown as the same placeholder text as a missing NID.
            get { return string.IsNullOrEmpty(macAddres) ? LocString.KeyToString("LonDeviceID679") : macAddres; }
            set { macAddres = value; }
        }
        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [TypeConverter(typeof(ControlFreqTypeConverterSegment))]
        [CategoryLoc("BaseRelayID87")]
        [PropertyOrder(130)]
        [ReadOnly(true)]
        [DisplayNameLoc("BaseStreletcInfoID855")]
        public virtual byte ControlFreq
        {
            get { return control_freq; }
            set
            {
                control_freq = 2;
                if (type == (byte)LonDeviceType.dtLonDeviceTypeDevice)
                {
                    if (subType == (byte)LonDeviceSubType.dtDeviceLonD7025O) control_freq = 0x01;
                }
                if (type == (byte)LonDeviceType.dtLonDeviceTypeSelector && subType == (byte)LonDeviceSubType.dtSelectorLonSAU) control_freq = 0x00;
                if (type == (byte)LonDeviceType.dtLonDeviceTypeDevice && subType == (byte)LonDeviceSubType.dtDeviceLonD7027D) control_freq = 0x00;
            }
        }

        [CategoryLoc("BaseRelayID87")]
        [PropertyOrder(140)]
        [ReadOnly(true)]
        [DisplayNameLoc("LonDeviceID854")]
        [DynamicPropertyFilter("LocalMode", "1")]
        [DynamicPropertyByViewmode("ViewMode", "1")]
        [TypeConverter(typeof(ControlFreqTypeConverterSegmentController))]
        public virtual byte SegmentControlFreq
        {
            get { return segment_control_freq; }
            set
            {
                // Always stores 2, whatever value is assigned.
                segment_control_freq = 2;
            }
        }

        [Browsable(false)]
        public virtual byte LineType { get { return lineType; } set { DropProgrammed(lineType, value); lineType = value; } }

        [DisplayNameLoc("LonDeviceID656")]
        [PropertyOrder(105)]
        [ReadOnly(true)]
        [CategoryLoc("Отладка")]
        public bool IsNeedSetAddress { get { return isNeedSetAddress; } set { DropProgrammed(isNeedSetAddress, value); isNeedSetAddress = value; } }

        [ReadOnly(true)]
        [CategoryLoc("Отладка")]
        [DisplayNameLoc("Необходимо перезапустить")]
        [PropertyOrder(105)]
        public virtual bool IsNeedReset { get { return isNeedReset; } set { isNeedReset = value; } }

        [DisplayNameLoc("LonDeviceID297")]
        [PropertyOrder(105)]
        [ReadOnly(true)]
        [CategoryLoc("Отладка")]
        public bool WasImported { get { return wasImported; } set { DropProgrammed(wasImported, value); wasImported = value; } }

        public override void Copy(BaseCustomInfo info)
        {
            // A source that is not a LonDevice gives null here, and reading PartitionNumber then
            // throws.
            var dev = info as LonDevice;
            PartitionNumber = dev.PartitionNumber;
            // A table number of -1 in the source leaves this device's own table and block numbers
            // unchanged.
            if (dev.AdditionalParamsTableNumber != -1)
            {
                AdditionalParamsTableNumber = dev.AdditionalParamsTableNumber;
                AdditionalParamsBlockNumber = dev.AdditionalParamsBlockNumber;
            }
        }
        protected static bool CheckDeviceNumber(int value)
        {
            return true;
        }

        public override bool IsTheSame(BaseCustomInfo info)
        {
            // Two descriptions count as the same when type, subtype and number all match; name and
            // address are not compared.
            return Type == info.Type && SubType == info.SubType && Number == info.Number;
        }
    }
}
