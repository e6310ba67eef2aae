using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Attributes;
using Core.Common;
using Core.Converters;
using Core.tree;
using Localization;
using Localization.Attributes;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Core
{
    /// <summary>
    /// Группа пользователей на основном контроллере
    /// </summary>
    [Serializable]
    public abstract partial class HWUserGroup : BaseLinkedInfo
    {
        /// <summary>
        /// Для сериализации необходим конструктор без параметров
        /// </summary>
        protected HWUserGroup()
        {
            // New groups start with guard on, guard off and alarm reset allowed, integral code
            // generation on and access mode 1; every other flag and both action limits start at
            // their defaults.
            groupGuardOn = true;
            groupGuardOff = true;
            groupResetAlarm = true;
            allowMode = 1;
            configIdentific = true;
            // Both lists must exist before the handlers below are attached to them.
            AllowPartitions = new NotifyList<IndicatedItem>();
            AllowRelayGroups = new NotifyList<IndicatedItem>();
            
            // Any add, remove or clear on either list drops the programmed state, so list edits
            // count as configuration changes in the same way as the property setters.
            AllowPartitions.OnAdd = OnChange;
            AllowPartitions.OnClear = OnChange;
            AllowPartitions.OnRemove = OnChange;
            AllowRelayGroups.OnAdd = OnChange;
            AllowRelayGroups.OnClear = OnChange;
            AllowRelayGroups.OnRemove = OnChange;
        }
				
				/// <summary>
				/// Возвращает или задает режим доступа
				/// </summary>
				[DisplayNameLoc("@+KS_InfoID987")]
				[CategoryLoc("@+Отладка")]
				[PropertyOrder(160)]
				[ReadOnly(true)]
				public byte AllowMode 
				{
					// Unlike the other settings, writing this value does not call DropProgrammed.
					get { return allowMode; }
					set { allowMode = value; } 
				}
				
				/// <summary>
				/// Метод реакции на изменение групп интегральных пользователей
				/// </summary>
				/// <param name="sender"></param>
				/// <param name="e"></param>
				private void OnChange(object sender, NotifyListEventArgs<IndicatedItem> e)
				{
					// Any change to either list goes through the parameterless DropProgrammed
					// only; DropProgrammedForKSG and DropStartIfHas are not called here.
					DropProgrammed();
				}

				/// <summary>
				/// Восстанавливает обработчики динамических событий
				/// </summary>
				public override void RestoreData()
				{
					// Re-attaches the same six handlers as the constructor; keep both places in
					// step when a list or handler is added.
					base.RestoreData();
					AllowPartitions.OnAdd = OnChange;
					AllowPartitions.OnClear = OnChange;
					AllowPartitions.OnRemove = OnChange;
					AllowRelayGroups.OnAdd = OnChange;
					AllowRelayGroups.OnClear = OnChange;
					AllowRelayGroups.OnRemove = OnChange;
				}
				
				/// <summary>
				/// Возвращает или задает, включена ли данная группа пользователей
				/// </summary>
				[DisplayNameLoc("@+IntegralUserGroupID568")]
				[CategoryLoc("@+IntegralUserGroupID170")]
				[DynamicReadonlyPropertyFilter("LocalMode", "0")]
				[TypeConverter(typeof(BooleanAcceptConverter))]
				public virtual bool ConfigEnable
				{
					get
					{
						return configEnable;
					}
					set
					{
						// DropProgrammed gets the stored value before it is overwritten; assigning
						// first would pass the new value as both arguments. All other setters
						// follow this order.
						if (DropProgrammed(configEnable, value))
						{
							DropProgrammedForKSG();
							DropStartIfHas();
						}
						configEnable = value;
					}
				}
				
				/// <summary>
				/// Возвращает или задает, необходимо ли для усправления формировать интегральный код
				/// </summary>
				[DisplayNameLoc("@+IntegralUserGroupID476")]
				[CategoryLoc("@+IntegralUserGroupID170")]
				[DynamicReadonlyPropertyFilter("LocalMode", "0")]
				[TypeConverter(typeof(BooleanAcceptConverter))]
				public virtual bool ConfigIdentific
				{
					get {
						return configIdentific;
					}
					set
					{
						if (DropProgrammed(configIdentific, value))
						{
							DropProgrammedForKSG();
							DropStartIfHas();
						}
						configIdentific = value;
					}
				}

				/// <summary>
				/// Возвращает или задает, разрешено ли снятие с охраны для пользователей данной группы пользователей
				/// </summary>
				[DisplayNameLoc("@+UserGroup_InfoID310")]
				[CategoryLoc("@+IntegralUserGroupID115")]
				[PropertyOrder(205)]
				[DynamicReadonlyPropertyFilter("LocalMode", "0")]
				[TypeConverter(typeof(BooleanAcceptConverter))]
				public bool GroupGuardOn
				{
					get {
						return groupGuardOn;
					}
					set
					{
						if (DropProgrammed(groupGuardOn, value))
						{
							DropProgrammedForKSG();
							DropStartIfHas();
						}
						groupGuardOn = value;
					}
				}

        /// <summary>
        /// Чтение параметра "GroupGuard.enable"
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public bool GroupGuard_enable
        {
            get { return GetGroupGuard_enable();}
        }

        /// <summary>
        /// Метод для определения доступности групповых команд управления по Модели
        /// </summary>
        /// <returns></returns>
        protected virtual bool GetGroupGuard_enable()
        {
            // True only when LocalMode is 0; GroupGuardOff and GroupResetAlarm use it as their
            // read-only filter.
            return LocalMode == 0;
        }
				
				/// <summary>
				/// Возвращает или задает, разрешено ли взятие на охрану для пользователей данной группы пользователей
				/// </summary>
				[DisplayNameLoc("@+UserGroup_InfoID1065")]
				[CategoryLoc("@+IntegralUserGroupID115")]
				[PropertyOrder(210)]
				[DynamicReadonlyPropertyFilter("GroupGuard_enable", "True")]
				[TypeConverter(typeof(BooleanAcceptConverter))]
				public bool GroupGuardOff
				{
					get {
						// The getter goes through the virtual GetGroupGuardOff, so a derived class
						// can report a value other than the stored one; the setter still writes
						// the field.
						return GetGroupGuardOff();
					}
					set
					{
						if (DropProgrammed(groupGuardOff, value))
						{
							DropProgrammedForKSG();
							DropStartIfHas();
						}
						groupGuardOff = value;
					}
				}

        /// <summary>
        /// получает возможность взятия на охрану по дрругим группам
        /// </summary>
        /// <returns></returns>
        protected virtual bool GetGroupGuardOff()
        {
            return groupGuardOff;
        }
				
				/// <summary>
				/// Возвращает или задает, разрешено ли сбрасывание тревоги для пользователей данной группы пользователей
				/// </summary>
				[DisplayNameLoc("@+IntegralUserGroupID1019")]
				[CategoryLoc("@+IntegralUserGroupID115")]
				[PropertyOrder(215)]
				[DynamicReadonlyPropertyFilter("GroupGuard_enable", "True")]
				[TypeConverter(typeof(BooleanAcceptConverter))]
				public bool GroupResetAlarm
				{
					get {
						// Like GroupGuardOff, reading goes through a virtual method while writing
						// goes straight to the field.
						return GetGroupResetAlarm();
					}
					set
					{
						if (DropProgrammed(groupResetAlarm, value))
						{
							DropProgrammedForKSG();
							DropStartIfHas();
						}
						groupResetAlarm = value;
					}
				}

        /// <summary>
        /// Получает разрешение на сброс тревоги по другим группам
        /// </summary>
        /// <returns></returns>
        protected virtual bool GetGroupResetAlarm()
        {
            return groupResetAlarm;
        }
				
				/// <summary>
				/// Возвращает или задает, разрешено ли перевзятие на охрану для пользователей данной группы пользователей
				/// </summary>
				[DisplayNameLoc("@+LonPartition_InfoID845")]
				[CategoryLoc("@+IntegralUserGroupID115")]
				[PropertyOrder(220)]
				[DynamicReadonlyPropertyFilter("LocalMode", "0")]
				[TypeConverter(typeof(BooleanAcceptConverter))]
				public bool GroupGuardReOn
				{
					get {
						return groupGuardReOn;
					}
					set
					{
						if (DropProgrammed(groupGuardReOn, value))
						{
							DropProgrammedForKSG();
							DropStartIfHas();
						}
						groupGuardReOn = value;
					}
				}
				
				/// <summary>
				/// Возвращает или задает, разрешено ли форсированное снятие с охраны для пользователей данной группы пользователей
				/// </summary>
				[DisplayNameLoc("@+IntegralUserGroupID1066")]
				[CategoryLoc("@+IntegralUserGroupID115")]
				[PropertyOrder(225)]
				[DynamicReadonlyPropertyFilter("LocalMode", "0")]
				[TypeConverter(typeof(BooleanAcceptConverter))]
				public virtual bool ForsedOffGuard
				{
					get {
						return forsedOffGuard;
					}
					set
					{
						if (DropProgrammed(forsedOffGuard, value))
						{
							DropProgrammedForKSG();
							DropStartIfHas();
						}
						forsedOffGuard = value;
					}
				}
				
				/// <summary>
				/// Возвращает или задает, допускается ли управление ИМ для пользователей группы через интегральный код
				/// </summary>
				[DisplayNameLoc("@+Включение/отключение групп ИУ")]
				[CategoryLoc("@+IntegralUserGroupID143")]
				[PropertyOrder(305)]
				[DynamicReadonlyPropertyFilter("LocalMode", "0")]
				[TypeConverter(typeof(BooleanAcceptConverter))]
				public virtual bool RelayGroupOff
				{
					get {
						return relayGroupOff;
					}
					set
					{
						if (DropProgrammed(relayGroupOff, value))
						{
							DropProgrammedForKSG();
							DropStartIfHas();
						}
						// One flag drives both relayGroupOff and relayGroupOn.
						relayGroupOff = value;
						relayGroupOn = value;
						// Turning it off also clears relayGroupStop by writing the field directly,
						// so the RelayGroupStop setter does not run.
						if (value == false)
							relayGroupStop = false;
					}
				}

        /// <summary>
        /// Возвращяет.устанавливает ReadOnly для свойства RelayGroupStop
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public bool RelayGroupStopReadOnly
        {
            get
            {
                // True only when LocalMode is 0 and RelayGroupOff is set; this is the read-only
                // filter for RelayGroupStop.
                return LocalMode == 0 && RelayGroupOff;
            }
        }

        /// <summary>
        /// Возвращает или задает, перевод ИМ в охрану для пользователей группы через интегральный код
        /// </summary>
        [PropertyOrder(315)]
        [DisplayNameLoc("@+Старт/стоп групп ИУ")]
        [DynamicReadonlyPropertyFilter("RelayGroupStopReadOnly", "True")]
        [CategoryLoc("@+IntegralUserGroupID143")]
        [TypeConverter(typeof(BooleanAcceptConverter))]
        public virtual bool RelayGroupStop
        {
            get { return relayGroupStop; }
            set
            {
                if (DropProgrammed(relayGroupStop, value))
                {
                    DropProgrammedForKSG();
                    DropStartIfHas();
                }
                // Stop and start are always written together from one value.
                relayGroupStop = value;
                relayGroupStart = value;
            }
        }

				/// <summary>
				/// Возвращает или задает максимальную команду, которая может быть обработана на данном уровне интегральных пользователей
				/// </summary>
				[CategoryLoc("@+IntegralUserGroupID183")]
				[DisplayNameLoc("@+UserGroup_InfoID758")]
				public byte SimpleAction
				{
					get
					{
						return simpleAction;
					}
					set
					{
						if (DropProgrammed(simpleAction, value))
						{
							DropProgrammedForKSG();
							DropStartIfHas();
						}
						// DropProgrammed receives the value before clamping.
						simpleAction = value;
						// Anything above 8 is stored as 9, e.g. 12 becomes 9 while 8 stays 8.
						if (simpleAction > 8)
						{
							simpleAction = 9;
						}
					}
				}
				
				/// <summary>
				/// Возвращает или задает максимальную команду, которая может быть обработана
				/// по двойному коду на данном уровне интегральных пользователей
				/// </summary>
				[CategoryLoc("@+IntegralUserGroupID183")]
				[DisplayNameLoc("@+IntegralUserGroupID391")]
				public byte DoubleAction
				{
					get
					{
						return doubleAction;
					}
					set
					{
						if (DropProgrammed(doubleAction, value))
						{
							DropProgrammedForKSG();
							DropStartIfHas();
						}
						doubleAction = value;
						// Same clamp as SimpleAction: values above 8 are stored as 9.
						if (doubleAction > 8)
						{
							doubleAction = 9;
						}
					}
				}
 
        #region Area of methods

        /// <summary>
        /// Получает идентификаторы пользователей, входящих в группу
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<Guid> GetRelatedElementsDown()
        {
            // Only direct child nodes of type HWUserTreeNode count as members; other nodes are
            // skipped. ToArray takes a snapshot, so later changes to the tree do not affect the
            // result.
            return Owner.Nodes.OfType<HWUserTreeNode>().Select(node => node.Guid).ToArray();
        }

        /// <summary>
        /// Конвертер для модов
        /// </summary>
        private sealed class Mode7ToString : BaseByteToStringConverter
        {
            /// <summary>
            /// Заполняет режимы доступа
            /// </summary>
            public override void FillModes()
            {
                // The keys are byte mode codes. Code 8 has no entry, and 9 follows 7.
                modes.Add((byte)0, LocString.KeyToString("@+Nothing"));
                modes.Add((byte)1, LocString.KeyToString("@+AllowPartitions"));
                modes.Add((byte)2, LocString.KeyToString("@+AllowRelayGroups"));
                modes.Add((byte)3, LocString.KeyToString("@+AllowPartitionRelayGroups"));
                modes.Add((byte)4, LocString.KeyToString("@+DenyPartitions"));
                modes.Add((byte)5, LocString.KeyToString("@+DenyRelayGroups"));
                modes.Add((byte)6, LocString.KeyToString("@+DenyPartitionRelayGroups"));
                modes.Add((byte)7, LocString.KeyToString("@+DenyAllElements"));
                modes.Add((byte)9, LocString.KeyToString("@+DenyOtherUserGroups"));
            }

        }

        #endregion
    }
}
