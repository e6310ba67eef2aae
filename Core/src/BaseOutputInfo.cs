/*
 * Holds what gets written to a device for one object: raw parameter bytes, additional parameter
 * bytes, relay group number, and the parent device's type and subtype, with read-only string views
 * of both byte arrays for debugging. It builds on the linked info, so links between objects still
 * apply. In normal work mode, Name is shared with the parent node when that parent reports exactly
 * one own relay: reading returns the parent's name and writing updates both.
 * DropProgrammedForLonDevice climbs from a node to its nearest segment device ancestor and resets
 * that ancestor's programmed state.
 */
using System;
using System.ComponentModel;

using Core.tree;
using Localization.Attributes;
using Core.Attributes;
using Core.ConfigCreation;

namespace Core
{
    /// <summary>
    /// Информация, котоpая может быть прошита 
    /// (объекты, входящие в ДЗ, КЗ, и т.п.)
    /// </summary>
    [Serializable]
    public class BaseOutputInfo : BaseLinkedInfo
    {
        /// <summary>
        /// Номер группы реле (-1 - не входит в группу)
        /// </summary>
        protected int relayGroup;

        /// <summary>
        /// Сырые данные для прошивки
        /// </summary>
        protected byte[] rawData;

        /// <summary>
        /// Сырые дополнительные данные для прошивки
        /// </summary>
        protected byte[] rawAdditionParam;

        /// <summary>
        /// Тип и подтип устройства, которому принадлежит объект
        /// </summary>
        protected byte parentType;
        protected byte parentSubType;

        protected BaseOutputInfo()
        {
            // -1 marks the object as outside any relay group; the byte arrays start null and the
            // type bytes start at zero.
            relayGroup = -1;
        }

        /// <summary>
        /// Сырые данные для прошивки
        /// </summary>
        [Browsable(false)]
        [CategoryLoc("@+Отладка")]
        public byte[] RawData
        {
            get { return rawData; }
            // Stores the caller's array reference as is, unlike RawAdditionParam, which copies.
            set { rawData = value; }
        }

        /// <summary>
        /// Сырые данные для прошивки в строковом представлении
        /// </summary>
        [CategoryLoc("@+Отладка")]
        [ReadOnly(true)]
        [DisplayName("Память параметров")]
        public string RawDataString
        { get { return ArrayToString(rawData); } }

        /// <summary>
        /// Сырые дополнительные данные для прошивки
        /// </summary>
        [Browsable(false)]
        [CategoryLoc("@+Отладка")]
        public byte[] RawAdditionParam
        {
            get { return rawAdditionParam; }
            set
            {
                // A null value clears the additional data instead of copying.
                if (value == null)
                {
                    rawAdditionParam = null;
                    return;
                }
                // The setter copies the array, so later edits to the caller's array do not change
                // the stored data. The getter still returns the stored array itself.
                rawAdditionParam = new byte[value.Length];
                Array.Copy(value, rawAdditionParam, value.Length);
            }
        }

        /// <summary>
        /// Дополнительные данные для прошивки в строковом представлении
        /// </summary>
        [ReadOnly(true)]
        [CategoryLoc("@+Отладка")]
        [DisplayName("Память доп. параметров устройств")]
        public string RawAdditionParamString
        { get { return ArrayToString(rawAdditionParam); } }

        #region IMainInfo Members
        /// <summary>
        /// Краткое название объекта
        /// </summary>
        [CategoryLoc("@+BaseRelayID87")]
        [DisplayNameLoc("@+BSheSRelayGroupManagmentID761")]
        [DescriptionLoc("@+Isp2_InfoID763")]
        [PropertyOrder(110)]
        public override string Name
        {
            get
            {
                // Outside normal work mode the object always shows its own name, and the parent is
                // not consulted.
                if (ConfigModeSingle.GetMode() != Mode.NormalWork)
                    return base.Name;

                CustomTreeNode parentNode = Owner?.ParentNode;
                if (parentNode == null)
                    return base.Name;

                // Example: if the parent has own relays and relayNum is 1, the parent's name is
                // returned. If relayNum is 2, or the parent has no own relays, the object's own
                // name is used.
                if (!parentNode.Info.HasOwnRelays(out int relayNum) || relayNum != 1)
                    return base.Name;
                return parentNode.Info.Name;
            }
            set
            {
                // BeforeChangeName and AfterChangename bracket every change. The finally block
                // makes sure AfterChangename runs after each early return as well.
                BeforeChangeName();
                try
                {
                    if (ConfigModeSingle.GetMode() != Mode.NormalWork)
                    {
                        base.Name = value;
                        return;
                    }

                    if (Owner == null)
                        return;

                    CustomTreeNode parentNode = Owner.ParentNode;
                    if (parentNode == null)
                    {
                        base.Name = value;
                        return;
                    }

                    // The own name is set first. It is copied to the parent only in the single
                    // relay case, which keeps the setter consistent with what the getter reads
                    // back.
                    base.Name = value;
                    if (parentNode.Info.HasOwnRelays(out int relayNum) && relayNum == 1)
                        parentNode.Info.Name = value;
                }
                finally
                {
                    AfterChangename();
                }
            }
        }
        #endregion

        #region IRelatedInfo Members

        /// <summary>
        /// Номер группы, к которой относится объект
        /// (В настоящее время только для реле)
        /// </summary>
        [CategoryLoc("@+Отладка")]
        [DisplayNameLoc("@+Relays_InfoID682")]
        [PropertyOrder(600)]
        [ReadOnly(true)]
        public virtual int RelayGroup
        {
            get { return relayGroup; }
            set { relayGroup = value; }
        }

        ///<summary>
        /// Номер устройства, к которому относится объект
        ///</summary>
        [PropertyOrder(605)]
        [CategoryLoc("@+Отладка")]
        [ReadOnly(true)]
        [DisplayNameLoc("@+BaseOutputInfoID679")]
        public int DeviceNumber
        {
            get { return deviceNumber; }
            set { deviceNumber = value; }
        }

        ///<summary>
        /// Номер раздела, к которому относится объект
        ///</summary>
        [PropertyOrder(610)]
        [CategoryLoc("@+Отладка")]
        [ReadOnly(true)]
        [DisplayNameLoc("@+BaseOutputInfoID693")]
        public virtual int PartitionNumber
        {
            get { return partitionNumber; }
            set { partitionNumber = value; }
        }
        #endregion

        #region ILonInfo Members

        ///<summary>
        /// Тип устройства
        ///</summary>
        [PropertyOrder(620)]
        [CategoryLoc("@+Отладка")]
        [ReadOnly(true)]
        [DisplayNameLoc("@+BaseOutputInfoID1129")]
        public byte ParentType
        {
            get { return parentType; }
            set { parentType = value; }
        }

        /// <summary>
        ///  Подтип 
        /// </summary>
        [PropertyOrder(630)]
        [CategoryLoc("@+Отладка")]
        [ReadOnly(true)]
        [DisplayNameLoc("@+BaseOutputInfoID869")]
        public byte ParentSubType
        {
            get { return parentSubType; }
            set { parentSubType = value; }
        }

        #endregion

        public virtual void Copy(BaseOutputInfo info)
        {

        }

        /// <summary>
        /// Сброс прошивок для изменяемого типа устройств
        /// </summary>
        public void DropProgrammedForLonDevice(CustomTreeNode node)
        {
            // Programmed state is reset only in normal work mode.
            if (ConfigModeSingle.GetMode() != Mode.NormalWork)
                return;

            SegmentDevTreeNode parentLineNodeData = null;
            // Starts at the node itself and walks toward the root. A node whose Parent is null is
            // not examined, so the root is never matched.
            for (var currentNode = node; currentNode != null && currentNode.Parent != null; currentNode = currentNode.ParentNode)
            {
                if (currentNode is SegmentDevTreeNode nodeSegment)
                {
                    parentLineNodeData = nodeSegment;
                    // Only the nearest segment device ancestor is used; segments higher up the
                    // tree are left untouched.
                    break;
                }
            }

            // If no segment device ancestor is found, nothing is reset.
            parentLineNodeData?.DropProgrammed();
        }
    }
}
