using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Core.Programmers;

namespace Core
{
    /// <summary>
    ///     Информация об устройстве: адрес, адаптер, версия прошивки, программатор.
    /// </summary>
    [Serializable]
    public partial class DeviceCustomInfo : BaseCustomInfo
    {
        /// <summary>
        /// The address is not serialized directly. It is saved and restored as the text of
        /// SerialazableAddres.
        /// </summary>
        [NonSerialized]
        protected IAddres addres;
        [NonSerialized]
        protected IAddres oldAddres;
        protected string addresType;
        protected string adapterType;
        protected int firmwareVersion;
        protected int localPartition;
        protected byte lineType;
        protected bool isNeedSetAddress;
        protected bool isNeedReset;
        protected bool wasImported;
        protected Guid adapterNode = Guid.Empty;
        protected string macAddres;
        protected bool control_DV;
        protected bool control_OP;
        protected bool control_RP;
        protected bool control_FLT;
        protected bool ban_FLT;
        protected byte control_freq;
        protected byte segment_control_freq;
        protected string descrControlFreq;
        protected string descrSegmentControlFreq;
        protected int hwServer;
        protected bool isNeedSynchronize;
        protected bool synchroTime;
        protected byte[] cryptoKey;
        /// <summary>
        /// Programmer and CRC checker are neither serialized nor kept by Clone, so they must be
        /// assigned again after loading or cloning.
        /// </summary>
        [NonSerialized]
        private BaseProgrammer programmer;
        [NonSerialized]
        private BaseCheckerCRC checkerCRC;

        [XmlIgnore]
        [Browsable(false)]
        public virtual IAddres Addres
        {
            get { return addres; }
            set { addres = value; }
        }

        /// <summary>Тип адреса (его строковый идентификатор).</summary>
        [Browsable(false)]
        public string AddresType
        {
            get { return addresType; }
            set { addresType = value; }
        }

        /// <summary>Адрес в строковом виде: сохраняется вместе с информацией.</summary>
        [Browsable(false)]
        public string SerialazableAddres
        {
            // A missing address saves as an empty string, and the setter ignores that, so a null
            // address stays null after reloading.
            get { return addres != null ? addres.Save() : string.Empty; }
            // прибор, который не строит адрес сам (станция сегмента, LonDevice), получает его из сохраненного
            set { if (!string.IsNullOrEmpty(value)) (addres ?? (addres = new IAddres())).Load(value); }
        }

        [Browsable(false)]
        public virtual int FirmwareVersion
        {
            get { return firmwareVersion; }
            set { firmwareVersion = value; }
        }

        /// <summary>Номер локального раздела устройства.</summary>
        [Browsable(false)]
        public virtual int LocalPartition
        {
            get { return localPartition; }
            set { localPartition = value; }
        }

        /// <summary>Задать тип и подтип устройства (при создании по описанию).</summary>
        public void SetType(byte value)
        {
            type = value;
        }

        public void SetSubType(byte value)
        {
            subType = value;
        }

        /// <summary>Программатор устройства (по типу и версии прошивки).</summary>
        [XmlIgnore]
        [Browsable(false)]
        public BaseProgrammer Programmer
        {
            get { return programmer; }
            set { programmer = value; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public BaseCheckerCRC CheckerCRC
        {
            get { return checkerCRC; }
            set { checkerCRC = value; }
        }

        /// <summary>Узел адаптера, через который опрашивается сегмент.</summary>
        public virtual Guid GetAdapterNode()
        {
            return adapterNode;
        }

        public virtual void SetAdapterNode(Guid node)
        {
            adapterNode = node;
        }

        /// <summary>Версия прошивки контроллера сегмента, которую требует устройство.</summary>
        public virtual int GetRequiredKsgFirmwareVersion()
        {
            // Returns 0 here. Subclasses override it when they need a particular controller
            // firmware.
            return 0;
        }

        /// <summary>Системе нужно несколько сегментов.</summary>
        protected virtual bool GetSegmentsSystemType()
        {
            return true;
        }

        public override object Clone()
        {
            // The clone starts with no programmer and no CRC checker, even if the source has them.
            DeviceCustomInfo clone = (DeviceCustomInfo)base.Clone();
            clone.programmer = null;
            clone.checkerCRC = null;
            return clone;
        }

        /// <summary>
        ///     Оценка времени конфигурирования устройства, с: его память конфигурации пишется блоками
        ///     по 32 байта (около десяти блоков в секунду), и ещё несколько секунд уходит на проверку
        ///     версии, сброс и ожидание ответа.
        /// </summary>
        public virtual int GetTimeForProgramming()
        {
            int bytes = 0;
            tree.DeviceTreeNode node = Owner as tree.DeviceTreeNode;
            // If the owner is not a DeviceTreeNode or there is no programmer, bytes stays 0 and
            // only the 5 s overhead is returned.
            if (node != null && Programmer != null)
            {
                foreach (DataMap map in Programmer.GetReadDataMaps(node, true))
                    bytes += map.Size;
            }
            // 320 bytes per second is 32-byte blocks at ten per second, rounded up. For example,
            // 700 bytes gives 5 + 1019 / 320 = 5 + 3 = 8 s.
            return 5 + (bytes + 319) / 320;
        }
    }
}
