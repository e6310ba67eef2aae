/*
 * Base state and behaviour shared by configuration objects that sit in a tree of CustomTreeNode
 * items: numeric addressing (number, partition, device, table and database ids), links to the
 * owning node and to a parent, XML saving and shallow cloning. Subclasses override the virtual
 * hooks (Initialize, RestoreData, Copy, Clear, weights, related-element queries), whose base
 * versions do nothing or return empty results. The owner node is the route for every
 * DropProgrammed variant: each forwards to the owner or its ancestors and does nothing while no
 * owner is set. Owner and parent are left out of both binary and XML serialization, so a loaded
 * object has no owner or parent until SetOwner and the Parent setter are called.
 */
using Core.Managment;
using Core.tree;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Core
{
    /// <summary>
    ///     Описывает базовый обьект системы
    /// </summary>
    [Serializable]
    public partial class BaseCustomInfo : ICloneable, IManagmentItemEvent
    {
        /// <summary>
        /// Device and partition start at -1, matching the -1 defaults of the table, database and
        /// additional-parameter fields below; they keep -1 until something assigns real values.
        /// </summary>
        public BaseCustomInfo()
        {
            this.deviceNumber = -1;
            this.partitionNumber = -1;
        }
        protected int partitionNumber;
        /// <summary>
        /// XmlIgnore keeps the partition out of what Save writes, while the field itself still
        /// takes part in binary serialization.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public virtual int PartitionNumber
        {
            get
            {
                return this.partitionNumber;
            }
            set
            {
                this.partitionNumber = value;
            }
        }

        protected int deviceNumber;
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
        /// <summary>
        /// Kept as object and cast back in GetManagmentItemEvent; the public setter only stores a
        /// ManagmentItemEvent, so the cast fails only if a subclass writes another type into this
        /// protected field.
        /// </summary>
        protected object managmentItemEvent;
        public ManagmentItemEvent GetManagmentItemEvent()
        {
            return (ManagmentItemEvent)this.managmentItemEvent;
        }
        public void SetManagmentItemEvent(ManagmentItemEvent value)
        {
            this.managmentItemEvent = value;
        }

        protected int number;
        protected string name;
        protected string key;
        protected byte type;
        protected byte subType;
        /// <summary>
        /// -1 is the default for the table row, the additional-parameter numbers and the database
        /// id; AdditionalParamsTableNumber and DatabaseID document -1 as "none".
        /// </summary>
        protected int tableID = -1;
        protected string adapterName;
        protected int additionalParamsTableNumber = -1;
        protected int additionalParamsBlockNumber = -1;
        protected int databaseID = -1;
        protected bool initialized;
        /// <summary>
        /// NonSerialized on both tree links: a binary round trip yields a null owner and parent,
        /// and their properties carry XmlIgnore, so Save leaves them out too.
        /// </summary>
        [NonSerialized]
        protected CustomTreeNode owner;
        [NonSerialized]
        protected BaseCustomInfo parent;

        /// <summary>Номер объекта (адрес, номер раздела, пользователя и т.п.).</summary>
        [Browsable(false)]
        public virtual int Number
        {
            get { return number; }
            set { number = value; }
        }

        /// <summary>Пользовательское имя объекта.</summary>
        [Browsable(false)]
        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>Ключ типа, под которым информация зарегистрирована в DevFactory.</summary>
        [XmlIgnore]
        [Browsable(false)]
        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        /// <summary>Полное имя класса информации: по нему информация восстанавливается при загрузке.</summary>
        [Browsable(false)]
        public string CustomType
        {
            // Returns the runtime type's full name, e.g. "Core.Relay" for a Relay; the empty
            // setter exists so XmlSerializer, which only writes public read-write properties,
            // includes the value, and any value read back is discarded.
            get { return GetType().ToString(); }
            set { }
        }

        [Browsable(false)]
        public virtual byte Type
        {
            get { return type; }
            set { type = value; }
        }

        [Browsable(false)]
        public virtual byte SubType
        {
            get { return subType; }
            set { subType = value; }
        }

        /// <summary>Номер строки таблицы устройства, в которой хранится объект.</summary>
        [Browsable(false)]
        public virtual int TableID
        {
            get { return tableID; }
            set { tableID = value; }
        }

        [Browsable(false)]
        public virtual string AdapterName
        {
            get { return adapterName; }
            set { adapterName = value; }
        }

        /// <summary>Номер таблицы дополнительных параметров в памяти устройства (-1 - нет).</summary>
        [Browsable(false)]
        public int AdditionalParamsTableNumber
        {
            get { return additionalParamsTableNumber; }
            set { additionalParamsTableNumber = value; }
        }

        /// <summary>Номер блока дополнительных параметров в таблице.</summary>
        [Browsable(false)]
        public int AdditionalParamsBlockNumber
        {
            get { return additionalParamsBlockNumber; }
            set { additionalParamsBlockNumber = value; }
        }

        /// <summary>Номер записи объекта в базе конфигурации (-1 - нет).</summary>
        [XmlIgnore]
        [Browsable(false)]
        public int DatabaseID
        {
            get { return databaseID; }
            set { databaseID = value; }
        }

        /// <summary>Объект уже настроен после создания.</summary>
        public bool IsInitialized()
        {
            return initialized;
        }

        public virtual void Initialize()
        {
            initialized = true;
        }

        /// <summary>Вложенные информации, которые создаются вместе с объектом.</summary>
        public virtual List<InfoDataInitializer> GetSubInfos(BaseCustomInfo context)
        {
            return new List<InfoDataInitializer>();
        }

        /// <summary>Адрес объекта в строковом виде.</summary>
        public virtual string GetAddress()
        {
            return Number.ToString();
        }

        /// <summary>Локализованное название типа (статический метод TypeDescription класса).</summary>
        [XmlIgnore]
        [Browsable(false)]
        public string TypeName
        {
            get
            {
                // FlattenHierarchy lets a public static parameterless TypeDescription declared on
                // a base class be found; it is invoked without a target, and a non-string return
                // value throws on the cast. Without such a method the short class name is used.
                MethodInfo description = GetType().GetMethod("TypeDescription", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy, null, System.Type.EmptyTypes, null);
                return description != null ? (string)description.Invoke(null, null) : GetType().Name;
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public CustomTreeNode Owner
        {
            get { return owner; }
        }

        public void SetOwner(CustomTreeNode node)
        {
            owner = node;
        }

        [XmlIgnore]
        [Browsable(false)]
        public virtual BaseCustomInfo Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public virtual int TypeWeight()
        {
            return 0;
        }

        /// <summary>
        /// Defaults to the object's own number, while TypeWeight returns a fixed per-type value (0
        /// here, 3000 in Relay).
        /// </summary>
        public virtual int ItemWeight()
        {
            return Number;
        }

        /// <summary>Восстановить связи после загрузки.</summary>
        public virtual void RestoreData()
        {
        }

        public virtual void Clear()
        {
        }

        public virtual void Copy(BaseCustomInfo info)
        {
        }

        public virtual bool IsTheSame(BaseCustomInfo info)
        {
            // Same runtime type and same Number is enough: two Relay objects numbered 5 count as
            // the same even if their partitions or other settings differ; null gives false.
            return info != null && info.GetType() == GetType() && info.Number == Number;
        }

        /// <summary>Дополнительный текст объекта в дереве.</summary>
        public virtual string GetAdditionText()
        {
            return string.Empty;
        }

        /// <summary>Объект имеет собственные реле (выходы); addr - их количество.</summary>
        public virtual bool HasOwnRelays(out int addr)
        {
            // Base objects report no relays and set addr to 0, so the out parameter is always
            // assigned.
            addr = 0;
            return false;
        }

        public virtual IEnumerable<Guid> GetRelatedElementsDown()
        {
            return Enumerable.Empty<Guid>();
        }

        public virtual IEnumerable<Guid> GetRelatedElementsUp()
        {
            return Enumerable.Empty<Guid>();
        }

        /// <summary>Сбросить признак "запрограммировано" у узла объекта.</summary>
        public virtual void DropProgrammed()
        {
            if (owner != null)
                owner.DropProgrammed();
        }

        /// <summary>Сбросить признак "запрограммировано", если значение свойства меняется.</summary>
        /// <returns>Значение меняется.</returns>
        protected bool DropProgrammed(object oldValue, object newValue)
        {
            // The static object.Equals compares the boxed values, so byte 3 against byte 3 returns
            // false with nothing dropped, and two nulls are equal as well; only a real change
            // drops the owner's mark and returns true.
            if (Equals(oldValue, newValue))
                return false;
            DropProgrammed();
            return true;
        }

        /// <summary>Сбросить признак "запрограммировано" у контроллера сегмента объекта.</summary>
        public virtual void DropProgrammedForKSG()
        {
            if (owner == null) return;
            // Starts at the owner's parent, so the owner node itself is never tested, and climbs
            // until the first DeviceTreeNode whose parent is a SegmentTreeNode; only that node is
            // dropped. With no such ancestor nothing happens.
            for (CustomTreeNode node = owner.ParentNode; node != null; node = node.ParentNode)
            {
                if (node is DeviceTreeNode && node.ParentNode is SegmentTreeNode)
                {
                    node.DropProgrammed();
                    return;
                }
            }
        }

        public virtual void DropProgrammedForWholeSegment()
        {
            if (owner != null)
                owner.DropProgrammedForWholeSegment();
        }

        public virtual void DropProgrammedForWholeSystem()
        {
            if (owner != null)
                owner.DropProgrammedForWholeSystem();
        }

        protected static string ArrayToString(byte[] data)
        {
            if (data == null) return string.Empty;
            // BitConverter gives "0A-FF" for {0x0A, 0xFF}; replacing the dashes yields "0A FF",
            // and null yields an empty string.
            return BitConverter.ToString(data).Replace("-", " ");
        }

        /// <summary>XML-представление информации (XmlSerializer); обратно - InfoCreator.CreateByData.</summary>
        public string Save()
        {
            // No XML declaration and no indentation, so the result is a single-line fragment that
            // can be stored as a string value.
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = false };
            var builder = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(builder, settings))
            {
                var namespaces = new XmlSerializerNamespaces();
                // the type's own namespace as the default one: elements stay unprefixed, so the loaders find "CustomType" by its tag name
                var root = (XmlRootAttribute)Attribute.GetCustomAttribute(GetType(), typeof(XmlRootAttribute), false);
                // A type without XmlRoot, or with an XmlRoot lacking a namespace, gets an empty
                // default namespace.
                namespaces.Add(string.Empty, root != null && root.Namespace != null ? root.Namespace : string.Empty);
                new XmlSerializer(GetType()).Serialize(writer, this, namespaces);
            }
            return builder.ToString();
        }

        public virtual object Clone()
        {
            // MemberwiseClone is shallow: parent, managment, the event object and any
            // reference-typed fields in subclasses are shared with the original. Only owner is
            // reset, so the clone is not attached to the source node.
            BaseCustomInfo clone = (BaseCustomInfo)MemberwiseClone();
            clone.owner = null;
            return clone;
        }

        /// <summary>Управление объектом (состояние, команды); null - объект не управляется.</summary>
        [NonSerialized]
        protected BaseManagment managment;

        /// <summary>
        /// Nothing in this class assigns managment, so the base result stays null unless a subclass
        /// sets the field or overrides this method.
        /// </summary>
        public virtual BaseManagment GetManagmentInterface()
        {
            return managment;
        }

        /// <summary>Уникальный идентификатор узла - владельца информации (Guid.Empty без владельца).</summary>
        [XmlIgnore]
        [Browsable(false)]
        public Guid OwnerGUID
        {
            get { return owner == null ? Guid.Empty : owner.Guid; }
        }

        /// <summary>Объект имеет собственные подвходы (шлейфы - потомки его узла); count - их количество.</summary>
        public virtual bool HasOwnSubinputs(out int count)
        {
            // Counts only CustomTrailTreeNode entries in the owner's Nodes collection; without an
            // owner, count is 0 and the result is false.
            count = owner == null ? 0 : owner.Nodes.OfType<CustomTrailTreeNode>().Count();
            return count > 0;
        }
    }
}
