using Core.Managment;
using Core.tree;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Core
{
    /// <summary>
    ///     Описывает базовый обьект системы
    /// </summary>
    [Serializable]
    public class BaseCustomInfo : ICloneable, IManagmentItemEvent
    {
        public BaseCustomInfo()
        {
            this.deviceNumber = -1;
            this.partitionNumber = -1;
        }
        private int partitionNumber;
        [System.Xml.Serialization.XmlIgnore]
        public virtual int PartitionNumber
        {
            get
            {
                return this.partitionNumber;
            }
        }

        private int deviceNumber;
        [System.Xml.Serialization.XmlIgnore]
        [Browsable(false)]
        public virtual int DeviceNumber
        {
            get
            {
                return this.deviceNumber;
            }
            set
            {
                this.deviceNumber = value;
            }
        }
        public virtual bool InLogiс()
        {
            return false;
        }
        private object managmentItemEvent;
        public ManagmentItemEvent GetManagmentItemEvent()
        {
            return (ManagmentItemEvent)this.managmentItemEvent;
        }
        public void SetManagmentItemEvent(ManagmentItemEvent value)
        {
            this.managmentItemEvent = value;
        }
    }
}
