using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;
using Core;
using Core.Attributes;
using Core.tree;
using Localization.Attributes;

namespace GarmeNex.Partition
{
    /// <summary>
    /// Локальный раздел МШС4: задержки постановки/снятия, автосброс и автовзятие
    /// (строка таблицы разделов TablePartitions_ver1)
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "GarmeNex.Partition")]
    public class Info : CustomPartition
    {

        /// <summary>Название типа в дереве</summary>
        public static string TypeDescription()
        {
            return Localization.LocString.KeyToString("@+Раздел");
        }
        /// <summary>
        /// Each setting occupies four bits in the partition table row, so the byte values are kept
        /// in 0..15.
        /// </summary>
        protected byte offDelay;
        protected byte onDelay;
        protected byte autoReset;
        protected byte autoOn;
        protected bool automaticCheck;

        protected Info()
        {
            // The management object is bound to this instance and reads AutomaticCheck from it.
            managment = new PartitionManagment(this);
        }

        [CategoryLoc("@+BaseRelayID87")]
        [DisplayNameLoc("@+Задержка снятия")]
        [PropertyOrder(200)]
        public byte OffDelay
        {
            get { return offDelay; }
            // Keeps only the low nibble, so 0x1A stores 10 and 16 stores 0. Every setter also
            // drops the programmed mark, so any change needs the configuration to be written
            // again.
            set { offDelay = (byte)(value & 0x0F); DropProgrammed(); }
        }

        [CategoryLoc("@+BaseRelayID87")]
        [DisplayNameLoc("@+Задержка постановки")]
        [PropertyOrder(210)]
        public byte OnDelay
        {
            get { return onDelay; }
            set { onDelay = (byte)(value & 0x0F); DropProgrammed(); }
        }

        [CategoryLoc("@+BaseRelayID87")]
        [DisplayNameLoc("@+Автосброс")]
        [PropertyOrder(220)]
        public byte AutoReset
        {
            get { return autoReset; }
            set { autoReset = (byte)(value & 0x0F); DropProgrammed(); }
        }

        [CategoryLoc("@+BaseRelayID87")]
        [DisplayNameLoc("@+Автовзятие")]
        [PropertyOrder(230)]
        public byte AutoOn
        {
            get { return autoOn; }
            set { autoOn = (byte)(value & 0x0F); DropProgrammed(); }
        }

        [CategoryLoc("@+BaseRelayID87")]
        [DisplayNameLoc("@+Автоматический контроль")]
        [PropertyOrder(240)]
        public bool AutomaticCheck
        {
            get { return automaticCheck; }
            set { automaticCheck = value; DropProgrammed(); }
        }

        /// <summary>
        /// Команды взятия/снятия доступны разделу, в котором есть шлейфы или выходы
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public bool GuardCommandEnabler
        {
            get
            {
                // False when the owner is not a local partition node or has no child entities.
                var node = Owner as LocalPartitionTreeNode;
                return node != null && node.GetChildEntities().Count > 0;
            }
        }

        /// <summary>
        /// Шлейфы и выходы раздела: приборы, у которых LocalPartition - номер раздела (их меняет свойство шлейфа)
        /// </summary>
        public override IEnumerable<Guid> GetRelatedElementsDown()
        {
            var node = Owner as LocalPartitionTreeNode;
            // Returns a materialized list of child Guids. For any other owner type, it falls back
            // to the base relation.
            return node != null ? node.GetChildEntities().Select(child => child.Guid).ToList() : base.GetRelatedElementsDown();
        }
    }
}
