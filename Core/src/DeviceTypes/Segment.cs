/*
 * Abstract segment in the configuration tree. It holds the segment name and number, the hardware
 * server choice and the adapter type, and it supplies a model counter through GetCounter. Changing
 * the number resets the programmed state of the whole segment and updates the owner's displayed
 * address. The interface name is kept in AdapterName.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using Core.Attributes;
using Core.tree;
using Localization.Attributes;
using Localization;
namespace Core.DeviceTypes
{
    [Serializable]
    public abstract class Segment : DeviceCustomInfo, IContainModelCounter
    {


        protected Segment()
        {
            // hwServer starts at -1 until a value is assigned.
            hwServer = -1;
        }

        [PropertyOrder(110)]
        [DisplayNameLoc("BSheSRelayGroupManagmentID761")]
        [CategoryLoc("BaseRelayID87")]
        [DescriptionLoc("Isp2_InfoID763")]
        [DynamicReadonlyPropertyFilter("ViewMode", "1")]
        public override string Name
        {
            get { return base.Name; }
            set 
            {
                // Names longer than 16 characters keep only the first 16; for example, a
                // 20-character name loses its last 4. A null value is stored as null.
                name = (value != null && value.Length > 16) ? value.Remove(16) : value;
            }
        }

        [PropertyOrder(120)]
        [CategoryLoc("BaseRelayID87")]
        [ReadOnly(true)]
        [DisplayNameLoc("BaseRelayID677")]
        public override int Number
        {
            get {
                return number; 
            }
            set 
            {
                // Only a real change drops the programmed state; assigning the same number skips
                // the reset.
                if (number != value)
                {
                    DropProgrammedForWholeSegment();
                }
                number = value;
                // The owner's custom address is rewritten with the decimal number on every
                // assignment, even when the number is unchanged.
                if (Owner != null) { 
                    Owner.CustomAddres = value.ToString(); 
                }
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public virtual int HWServerEnabled
        {
            // Returning 0 means the HWServerEnabled filter value of "1" is never met here, so
            // HWServer stays hidden unless a subclass overrides this.
            get { return 0; }
        }
        [DisplayNameLoc("Компьютер")]
        [CategoryLoc("Сервер аппаратуры",2)]
        [PropertyOrder(410)]
        [DynamicPropertyFilter("HWServerEnabled", "1")]
        [ReadOnly(false)]
        public virtual int HWServer
        {
            get { return hwServer; }
            set { hwServer = value; }
        }

        [CategoryLoc("Отладка")]
        [DisplayNameLoc("SystemID1130")]
        [ReadOnly(true)]
        [Browsable(true)]
        public string AdapterType { get { return adapterType; } set { adapterType = value; } }

        [Browsable(true)]
        [DisplayNameLoc("Необходима синхронизация")]
        [CategoryLoc("Отладка")]
        [ReadOnly(true)]
        [XmlIgnore]
        public bool IsNeedSynchronize { get { return isNeedSynchronize; } set { isNeedSynchronize = value; } }

        public abstract IModelCounter GetCounter();

        /// <summary>Запомнить имя интерфейса (адаптера), через который опрашивается сегмент.</summary>
        public virtual void SetLonInterfaceName(string newName)
        {
            AdapterName = newName;
        }

        /// <summary>Имя интерфейса (адаптера), через который опрашивается сегмент.</summary>
        public virtual string GetLonInterfaceName()
        {
            return AdapterName;
        }

        public static string TypeDescription()
        {
            return LocString.KeyToString("SegmentID110");
        }
        public static Image Icon()
        {
            return ImageRes.Segment;
        }
    }
}
