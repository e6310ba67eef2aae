/*
 * Models a configurable network relay whose editable settings and linked partitions change with a
 * numeric local mode. The ViewMode setter derives that mode from the active data model type, the
 * relay group and the relay number. Setters on the typed properties record the value and call
 * DropProgrammed, and partition changes in NormalWork also update tree links. The UI-logic region
 * picks between the partition-group lists (mode 1) and the partition lists (modes 2, 4, 5) for
 * allow and deny editing. The editor class only raises a configurator event, and
 * SwitchTypeConverter supplies the labels for relay type byte values.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using Engine;
using Core;
using Core.Attributes;
using Core.Common;
using Core.Controls;
using Core.ConfigCreation;
using Core.Converters;
using Core.tree;
using Core.tree.TreeBuilders;
using Engine.Utils.TextGenerators;
using Localization;
using Localization.Attributes;
using GarmeNex.Trail;
using Engine.Utils;
using System.Collections.Generic;
using System.Drawing.Design;

namespace GarmeNex.Relays
{
	/// <summary>
	/// The constructor starts the relay in local mode 2 with relay type 31, so the mode 2 type
	/// selector is the first one shown until ViewMode is set.
	/// </summary>
	[Serializable]
	[global::System.Xml.Serialization.XmlRootAttribute(Namespace="GarmeNex.Relays")]
	/// <summary>
	///  Информационный класс Пусковое реле с настройками для сетевого устройства.
	/// </summary>
	public class Info : Relay, IAllowDenyInfo, IGarbage
	{

		/// <summary>Название типа в дереве</summary>
		public static string TypeDescription()
		{
			return Localization.LocString.KeyToString("@+Реле");
		}
	   protected Info()
		{
			// These writes go to the fields directly, so no setter side effects such as
			// DropProgrammed run while the object is being built.
			localMode = 2;
			localRelayType = 31;
			managment = new TelveNiaRelayGroupManagment(this);
		}
		[CategoryLoc("@+Отладка")]
		[DynamicPropertyFilter("LocalMode", "2,4,5")]
		[DynamicPropertyByViewmode("ViewMode", "4")]
		[DisplayNameLoc("@+Relays_InfoID682")]
		[System.ComponentModel.TypeConverterAttribute(typeof(GroupNumberConverter))]
		public int LocalRelayGroup
		{ get 
				{
				// Both -1 and 0 mean "unset" and fall back to Number cast to byte; only the low
				// eight bits survive, so Number 300 yields 44. The getter stores the fallback, so
				// later reads return it even if Number changes.
				if (localRelayGroup == -1 || localRelayGroup == 0)
					localRelayGroup = (byte)Number;
				return localRelayGroup;
				}
			set
			{
				localRelayGroup = value;
				// The setter applies the same fallback, so assigning 0 or -1 stores the current
				// Number and never keeps the raw value.
				if (localRelayGroup == -1 || localRelayGroup == 0)
					localRelayGroup = (byte)Number;
			}
		}
      
		public override bool IsPosibleViewModeChange(int newViewMode)
		{
			// Accepting any change also forces local mode 1 as a side effect; a following ViewMode
			// assignment may then replace that mode.
			localMode = 1;
			 return true;
		}
		/// <inheritdoc/>
		[System.ComponentModel.ReadOnly(true)]
		[PropertyOrder(110)]
		[DisplayNameLoc("@+Relay_InfoID981")]
		[CategoryLoc("@+Отладка")]
		public override int ViewMode
		{ get
				{
					return this.viewMode;
				}
			set
			{
				viewMode = value;
			    // The new local mode depends on which data model is loaded; for any model type
			    // other than the two handled below, the mode is left as it was.
			    BuilderTypeEnum type = ApplicationManager.Instance.GetDataController().GetDataModelType();
                switch(type)
                {
                    case BuilderTypeEnum.TkhtModel:
						{
							// For TkhtModel, a relay group of -1 gives mode 2; otherwise the view
							// mode picks 1 below 100 and 3 from 100 up, e.g. group 5 with view
							// mode 150 gives mode 3.
							if (this.RelayGroup == -1 )
                        {
                            LocalMode = 2;
                        }
                        else
                        {
                            LocalMode = viewMode < 100 ? 1 : 3;
                        }
						}
                        break;
                    case BuilderTypeEnum.FairModel:
						{
                        // FairModel writes the field directly rather than the LocalMode property:
                        // relay number 1 gives mode 4 and every other number gives mode 5.
                        localMode = (number == 1) ? 4 : 5;
						}
                        break;
                }
			}
		}
		/// <summary>
		/// The text is rebuilt from the allow/deny links on every read, and the setter is empty, so
		/// the grid value is display-only; the modal editor below opens the configurator instead.
		/// </summary>
		[Localization.Attributes.DisplayNameLoc("@+StrelecBaseAlertRelayID386")]
		[Editor(typeof(editor), typeof(UITypeEditor))]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "4")]
		[PropertyOrder(200)]
		[CategoryLoc("@+BaseRelayID118")]
		[global::System.Xml.Serialization.XmlIgnoreAttribute()]
		[DynamicPropertyFilter("ShowRazdels", "True")]
		public string Razdels
		{ get { return TextEditor.SetAllowDenyLinksText(this); }
			set
			{ }
		}

		/// <summary>
		/// The inverse of IsExtinguisher within mode 1: it is false when the first upward-related
		/// element resolves to an extinguisher zone node, and otherwise true only in mode 1.
		/// </summary>
		[Browsable(false)]
		public bool ShowRazdels
		{
			get
			{
				// Only the first upward-related element is checked; with no such element the
				// answer depends on the mode alone.
				if (this.GetRelatedElementsUp().Any())
				{
					var parent = ApplicationManager.Instance.GetDataController().GetNode(this, this.GetRelatedElementsUp().First());
					if (parent is Core.tree.ExtinguisherZoneTreeNode)
					{                         
						return false;
					}
					return this.LocalMode == 1;
				}
				return this.LocalMode == 1;
			}
		}
	   /// <summary>
	   /// Shown through IsExtinguisher; like Razdels it is recomputed on each read, is not
	   /// serialized, and ignores assignments.
	   /// </summary>
	   [PropertyOrder(200)]
		[DynamicPropertyFilterAttribute("IsExtinguisher", "True")]
		[DisplayNameLoc("@+Relay_InfoID1155")]
		[CategoryLoc("@+Relays_InfoID122")]
		[Editor(typeof(RunCasesEditor), typeof(UITypeEditor))]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "4")]
		[global::System.Xml.Serialization.XmlIgnoreAttribute()]
		public string RunCases
		{
			get { return TextEditor.SetFullAllowDenyListText(this); }
			set
			{ }

		}
	   #region local logic

		/// <summary>
		/// Признак того, что реле является графическим элементом в режиме огнетушителя
		/// </summary>
		[Browsable(false)]
		public override bool IsExtinguisher
		{
			get
			{
				 // True only when the relay sits under an extinguisher zone node and is in mode 1,
				 // so in mode 1 exactly one of IsExtinguisher and ShowRazdels holds.
				 if (this.GetRelatedElementsUp().Any())
				{
					var parent = ApplicationManager.Instance.GetDataController().GetNode(this, this.GetRelatedElementsUp().First());
					if (parent is Core.tree.ExtinguisherZoneTreeNode)
					{
						return this.LocalMode == 1;
					}
					return false;
				}
				return false;
			}
		}

		[Browsable(false)]
		[global::System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool LocalRazdelsEnable
		{
			// Local partitions are editable in modes 2, 4 and 5 unless the relay type is 12; e.g.
			// mode 4 with type 12 gives false.
			get { return localRelayType != 12 && (LocalMode == 2 || LocalMode == 4 || LocalMode == 5); }
		}

		[Browsable(true)]
		[DisplayNameLoc("@+Relays_InfoID577")]
		[CategoryLoc("@+Relays_InfoID119")]
		[Editor(typeof(editor), typeof(UITypeEditor))]
		[DynamicPropertyFilter("LocalRazdelsEnable", "True")]
		[PropertyOrder(210)]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "4")]
		[global::System.Xml.Serialization.XmlIgnoreAttribute()]
		public string LocalRazdels
		{ get { return localRazdels = TextEditor.SetAllowDenyLinksText(this); }
			// Whatever is assigned is immediately replaced by the text built from the current
			// links, as the getter also does, so the field only caches that text.
			set
			{
				localRazdels = value;
				localRazdels = TextEditor.SetAllowDenyLinksText(this);
			}
		}

		/// <summary>
		/// Локальный адрес раздела для локальной и непрограммируемой версии
		/// </summary>
		protected string localRazdels;
		[Browsable(false)]
		public byte LocalRelayType
		{ get { return localRelayType; }
			set
			{
				// The field is written before the reset so the stored type is already 31. Clearing
				// LocalLmpSnd also zeroes LocalPartition and calls DropProgrammed, and
				// LocalPartition is then set to 0 once more.
				localRelayType = value;
				if (localRelayType == 31)
				{
					LocalLmpSnd = false;
					LocalPartition = 0;
				}
			}
		}
		#endregion

		[PropertyOrder(300)]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "4")]
		[CategoryLoc("@+Relays_InfoID138")]
		[DynamicPropertyFilterAttribute("LocalMode", "2")]
		[DisplayNameLoc("@+BaseRelayID1119")]
		[DynamicPropertyDescriptionLoc(new [] {"0",
				 "1",
				 "2",
				 "3",
				 "4",
				 "5",
				 "6",
				 "7",
				 "8",
				 "9",
				 "10",
				 "11"},
				new[] {"@+RelayID24",
				"@+RelayID12",
				"@+RelayID10",
				"@+RelayID9",
				"@+RelayID5",
				"@+RelayID8",
				"@+RelayID11",
				"@+RelayID4",
				"@+RelayID3",
				"@+RelayID7",
				"@+RelayID6",
				"@+RelayID2"})]
		[TypeConverter(typeof(SwitchTypeConverter))]
		public byte LocalRelayTypeIsb
		{
			// LocalRelayTypeIsb, LocalRelayType1 and LocalRelayType2 are three views of the same
			// LocalRelayType value, each filtered to one local mode (2, 4 or 5) with its own
			// converter and value list; only the last two list value 12.
			get { return LocalRelayType; }
			set
			{
				// The assignment goes through the LocalRelayType property so that value 31 still
				// triggers its reset before DropProgrammed runs.
				LocalRelayType = value;
				DropProgrammed();
			}
		}
		[DisplayNameLoc("@+BaseRelayID1119")]
		[CategoryLoc("@+Relays_InfoID138")]
		[TypeConverter(typeof(SwitchTypeConverter1))]
		[PropertyOrder(300)]
		[DynamicPropertyFilter("LocalMode", "4")]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "4")]
		[DynamicPropertyDescriptionLoc(new[] {"0",
				 "1",
				 "2",
				 "3",
				 "4",
				 "5",
				 "6",
				 "7",
				 "8",
				 "9",
				 "10",
				 "11",
				 "12"},
				new[] {"@+RelayID24",
				"@+RelayID12",
				"@+RelayID10",
				"@+RelayID9",
				"@+RelayID5",
				"@+RelayID8",
				"@+RelayID11",
				"@+RelayID4",
				"@+RelayID3",
				"@+RelayID7",
				"@+RelayID6",
				"@+RelayID2",
				"@+RelayID13"})]
		public byte LocalRelayType1
		{
			get { return LocalRelayType; }
			set
			{
				// Same path as LocalRelayTypeIsb; choosing 12 here also hides LocalRazdels, since
				// LocalRazdelsEnable excludes type 12.
				LocalRelayType = value;
				DropProgrammed();
		}
		}

		[CategoryLoc("@+Relays_InfoID138")]
		[PropertyOrder(300)]
		[DynamicPropertyFilter("LocalMode", "5")]
		[TypeConverter(typeof(SwitchTypeConverter2))]
		[DynamicPropertyDescriptionLoc(new[] {"0",
				 "1",
				 "2",
				 "3",
				 "4",
				 "5",
				 "6",
				 "7",
				 "8",
				 "9",
				 "10",
				 "11",
				 "12"},
				new[] {"@+RelayID24",
				"@+RelayID12",
				"@+RelayID10",
				"@+RelayID9",
				"@+RelayID5",
				"@+RelayID8",
				"@+RelayID11",
				"@+RelayID4",
				"@+RelayID3",
				"@+RelayID7",
				"@+RelayID6",
				"@+RelayID2",
				"@+RelayID13"})]
		[DisplayNameLoc("@+BaseRelayID1119")]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "4")]
		public byte LocalRelayType2
		{
			get { return LocalRelayType; }
			set
			{
				LocalRelayType = value;
				DropProgrammed();
			}
		}
		/// <summary>
		/// The filter lists types 0 to 12, so the flag is not offered while the type is 31, which
		/// forces it off.
		/// </summary>
		[DynamicPropertyByViewmodeAttribute("ViewMode", "4")]
		[DynamicPropertyFilter("LocalRelayType", "0,1,2,3,4,5,6,7,8,9,10,11,12")]
		[CategoryLoc("@+Relays_InfoID138")]
		[DisplayNameLoc("@+RelayLmpSnd")]
		[TypeConverterAttribute(typeof(Core.Converters.BooleanOffOnTypeConverter))]
		[PropertyOrder(301)]
		public bool LocalLmpSnd
		{
			get { return localLmpSnd; }
			set
			{
				// In NormalWork, turning the flag on derives the partition as Number + 4 (relay 3
				// gets partition 7). Outside that mode the partition is left as it was, while
				// turning it off always zeroes it.
				localLmpSnd = value;
				if (value && ConfigModeSingle.GetMode() == Mode.NormalWork)
					LocalPartition = Number + 4;
				if (!value)
					LocalPartition = 0;
				DropProgrammed();
			}
		}

		/// <summary>
		/// Раздел индикации
		/// </summary>
		[DynamicPropertyByViewmodeAttribute("ViewMode", "4")]
		[DisplayNameLoc("@+Неисправность в разделе")]  
		[CategoryLoc("@+Relays_InfoID138")]
		[DynamicPropertyFilterAttribute("LocalLmpSnd", "True")]
		[PropertyOrder(302)]
		[global::System.ComponentModel.TypeConverterAttribute(typeof(global::GarmeNex.Trail.SwitchPartitionNumberConverter))]
		public int LocalPartition
		{
			get { return localPartition; }
			set
			{
				localPartition = value;
				// Link updates run only with an owner and in NormalWork, so assignments made in
				// other modes store the number without refreshing node links or calling
				// DropProgrammedForKSG.
				if (Owner != null && ConfigModeSingle.GetMode() == Mode.NormalWork)
				{
					ApplicationManager.Instance.GetDataController().NodeLinksChange(this, Owner.ParentGuid, null);
					DropProgrammedForKSG();
				}
			}
		}
		protected bool localLmpSnd;
		protected int localPartition;
		/// <summary>
		/// Признак того, что реле сработает при появлении сигнала "Т"
		/// </summary>
		[PropertyOrder(305)]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "4")]
		[DynamicPropertyFilterAttribute("LocalRelayType", "7")]
		[CategoryLoc("@+Relays_InfoID138")]
		[DisplayNameLoc("@+RelayID59")]
		[TypeConverterAttribute(typeof(Core.Converters.BooleanOffOnTypeConverter))]
		public bool LocalGuardAndPanicAlarm
		{
			// The alarm and fault flags below all follow the same pattern: store the value, then
			// call DropProgrammed so the relay's programmed state is invalidated.
			get { return localGuardAndPanicAlarm; }
			set
			{
				localGuardAndPanicAlarm = value;
				DropProgrammed();
				
			}
		}
		/// <summary>
		/// Признак аварии "ПРИНУЖДЕНИЕ"
		/// </summary>
		[TypeConverterAttribute(typeof(Core.Converters.BooleanOffOnTypeConverter))]
		[Browsable(false)]
		[DynamicPropertyFilterAttribute("LocalRelayType", "7")]
		[PropertyOrder(310)]
		[CategoryLoc("@+Relays_InfoID138")]
		[DisplayNameLoc("@+Relays_InfoID1067")]
		public bool LocalCompulsionAlarm
		{
			get { return localCompulsionAlarm; }
			set
			{
				localCompulsionAlarm = value;
				DropProgrammed();
			}
		}
		
		  /// <summary>
		/// Признак пожарной тревоги
		/// </summary>
		[DynamicPropertyFilterAttribute("LocalRelayType", "7")]
		[PropertyOrder(315)]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "4")]
		[CategoryLoc("@+Relays_InfoID138")]
		[DisplayNameLoc("@+Relays_InfoID876")]
		[global::System.ComponentModel.TypeConverterAttribute(typeof(Core.Converters.BooleanOffOnTypeConverter))]
		public bool LocalFireAlarm
		{
			get { return localFireAlarm; }
			set
			{
				localFireAlarm = value;
				DropProgrammed();
			}
		}
		/// <summary>
		/// Признак пожарного внимания
		/// </summary>
		[TypeConverterAttribute(typeof(Core.Converters.BooleanOffOnTypeConverter))]
		[Browsable(false)]
		[PropertyOrder(320)]
		[CategoryLoc("@+Relays_InfoID138")]
		[DisplayNameLoc("@+proxyID877")]
		public bool LocalFireAtentionAlarm
		{
			get { return localFireAtentionAlarm; }
			set
			{
				localFireAtentionAlarm = value;
				DropProgrammed();
			}
		}
		
		
		/// <summary>
		/// Признак технологической тревоги
		/// </summary>
		[PropertyOrder(325)]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "4")]
		[CategoryLoc("@+Relays_InfoID138")]
		[DynamicPropertyFilterAttribute("LocalRelayType", "7")]
		[TypeConverterAttribute(typeof(Core.Converters.BooleanOffOnTypeConverter))]
		[DisplayNameLoc("@+Relays_InfoID1116")]
		public bool LocalTechnologicalAlarm
		{
			get { return localTechnologicalAlarm; }
			set
			{
				localTechnologicalAlarm = value;
				DropProgrammed();
			}
		}

		/// <summary>
		/// Признак неисправности контроллера. Реагирует на сигнал "Р"-неисправность
		/// </summary>
		[TypeConverterAttribute(typeof(Core.Converters.BooleanOffOnTypeConverter))]
		[DisplayNameLoc("@+Relays_InfoID652")]
		[CategoryLoc("@+Relays_InfoID138")]
		[DynamicPropertyFilterAttribute("LocalRelayType", "8")]
		[PropertyOrder(330)]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "4")]
		public bool LocalDisrepairDisrepairs
		{
			get { return localDisrepairDisrepairs; }
			set
			{
				localDisrepairDisrepairs = value;
				DropProgrammed();

		}
		}

		/// <summary>
		/// Признак неисправности контроллера. Реагирует на сигнал "Р"-неисправность в контроллере)
		/// </summary>
		[TypeConverterAttribute(typeof(Core.Converters.BooleanOffOnTypeConverter))]
		[DisplayNameLoc("@+IntegralStateVectorID306")]
		[CategoryLoc("@+Relays_InfoID138")]
		[DynamicPropertyFilterAttribute("LocalRelayType", "8")]
		[PropertyOrder(335)]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "4")]
		public bool LocalBreakingDisrepairs
		{
			get { return localBreakingDisrepairs; }
			set
			{
				localBreakingDisrepairs = value;
				DropProgrammed();
			}
		}

		/// <summary>
		/// Признак неисправности контроллера. Реагирует на сигнал "Р"-неисправность сети
		/// </summary>
		[TypeConverterAttribute(typeof(Core.Converters.BooleanOffOnTypeConverter))]
		[DisplayNameLoc("@+Relays_InfoID749")]
		[CategoryLoc("@+Relays_InfoID138")]
		[DynamicPropertyFilterAttribute("LocalRelayType", "8")]
		[PropertyOrder(340)]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "4")]
		public bool LocalRoundDisrepairs
		{
			get { return localRoundDisrepairs; }
			set
			{
				localRoundDisrepairs = value;
				DropProgrammed();
			}
		}

		protected byte group;
		/// <summary>
		/// The active-mode timing starts at 1, while every other local setting field starts at its
		/// type default.
		/// </summary>
		private byte localActiveMode = 1;
		private byte localRelayType;
		protected int localRelayGroup;

		private bool localGuardAndPanicAlarm;
		private bool localCompulsionAlarm;
		private bool localFireAlarm;
		private bool localFireAtentionAlarm;
		private bool localTechnologicalAlarm;

		private bool localDisrepairDisrepairs;
		private bool localBreakingDisrepairs;
		private bool localRoundDisrepairs;
		private byte localNormalMode;

		[DisplayNameLoc("@+AlertID1075")]
		[CategoryLoc("@+Relays_InfoID167")]
		[PropertyOrder(410)]
		[DynamicPropertyFilterAttribute("LocalRelayType", "7,8,9,10,11")]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "4")]
		[TypeConverterAttribute(typeof(NormalSwitchStateTimeConverter))]
		///<summary>Ожидание восстановления режима</summary>
		public byte LocalNormalMode
		{
			get { return localNormalMode; }
			set
			{
				// The two timing bytes are offered for relay types 7 to 11; their meaning as times
				// comes only from the converters attached to them.
				localNormalMode = value;
				DropProgrammed();
			}
		}

		[DynamicPropertyFilterAttribute("LocalRelayType", "7,8,9,10,11")]
		[CategoryLoc("@+Relays_InfoID167")]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "4")]
		[PropertyOrder(420)]
		[DisplayNameLoc("@+Relay_InfoID1076")]
		[global::System.ComponentModel.TypeConverterAttribute(typeof(ActiveSwitchStateTimeConverter))]
		///<summary>Ожидание действия команды</summary>
		public byte LocalActiveMode
		{
			get { return localActiveMode; }
			set
			{
				localActiveMode = value;
				DropProgrammed();
		}
		}
		[DynamicPropertyFilterAttribute("LocalRelayType", "1,2,7,8,9,10,11")]
		[DisplayNameLoc("@+Relays_InfoID435")]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "4")]
		[PropertyOrder(510)]
		[TypeConverter(typeof(SwitchDelayTimeConverter1))]
		[CategoryLoc("@+Relays_InfoID185")]
		public byte LocalDelayDuration
		{
			get { return localDelayDuration; }
			set
			{
				// The delay and limit durations are offered for types 1, 2 and 7 to 11, and each
				// change invalidates programming like the other settings.
				localDelayDuration = value;
				DropProgrammed();
			}
		}

		[PropertyOrder(520)]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "4")]
		[CategoryLoc("@+Relays_InfoID185")]
		[DisplayNameLoc("@+AlertID754")]
		[DynamicPropertyFilterAttribute("LocalRelayType", "1,2,7,8,9,10,11")]
		[TypeConverter(typeof(SwitchDelayTimeConverter2))]
		public byte LocalLimitDuration
	{ 
			get { return localLimitDuration; }
		set
		{
				localLimitDuration = value;
				DropProgrammed();
			}
		}
		private byte localDelayDuration;
		private byte localLimitDuration;
		public override void AddOwnerLink(CustomTreeNode ownerNode)
		{
			// Linking to an owner resets the type field to 31 directly, bypassing the
			// LocalRelayType setter, so LocalLmpSnd and LocalPartition keep their values.
			base.AddOwnerLink(ownerNode);
			localRelayType = 31;
		}

		public override void Clear()
		{
			base.Clear();
			// As with AddOwnerLink, the type returns to 31 after the base clear without the
			// setter's flag and partition reset.
			localRelayType = 31;
		}

		
		#region UI logic

		/// <summary>
		/// Очистка множества разрешенных, с учетом текущего типа значения Владельца
		/// </summary>
		public void AllowClear()
		{
			// Mode 1 clears the partition groups and modes 2, 4 and 5 clear the partitions; mode 3
			// and any other value leave both lists untouched. DenyClear mirrors this for the deny
			// lists.
			switch(LocalMode)
			{
				case 1:
					{
						AllowPartitionGroups.Clear();
					}
					break;
				case 2:
				case 4:
				case 5:
					{
						AllowPartitions.Clear();
					}
					break;
			}
		}

		/// <summary>
		/// Очистка множества запрещенных с учетом текущего типа значения Владельца
		/// </summary>
		public void DenyClear()
		{
			switch (LocalMode)
			{
				case 1:
					{
						DenyPartitionGroups.Clear();
					}
					break;
				case 2:
				case 4:
				case 5:
					{
						DenyPartitions.Clear();
					}
					break;
			}
		}

		/// <summary>
		/// Доступно ли отображение настройки запрещенных
		/// </summary>
		/// <returns></returns>
		public bool IsDenyShow()
		{
			// Extinguisher relays defer to IsDenyEnable; otherwise deny settings appear only for
			// relay type 6. In mode 1 the base relayType field is tested instead of
			// LocalRelayType, and mode 3 never shows them.
			if (this.IsExtinguisher)
				return IsDenyEnable;
			return ((LocalMode == 2) && (LocalRelayType == 6))
               || ((relayType == 6) && (LocalMode == 1))
				|| ((LocalMode == 4) && (LocalRelayType == 6))
				|| ((LocalMode == 5) && (LocalRelayType == 6));
		}

		public NotifyList<IndicatedItem> GetAllowList()
		{
			// Extinguishers and modes without a list get a new empty list, so edits made to it by
			// a caller are not stored on the relay. GetDenyList follows the same rule.
			if (IsExtinguisher) return new NotifyList<IndicatedItem>();
			switch (LocalMode)
			{
				case 1:
					{
						return AllowPartitionGroups;
					}
				case 2:
				case 4:
				case 5:
					{
						return AllowPartitions;
					}
			}
			return new NotifyList<IndicatedItem>();
		}

		public NotifyList<IndicatedItem> GetDenyList()
		{
			if (IsExtinguisher) return new NotifyList<IndicatedItem>();
			switch (LocalMode)
			{
				case 1:
					{
						return DenyPartitionGroups;
					}
				case 2:
				case 4:
				case 5:
					{
						return DenyPartitions;
					}
			}
			return new NotifyList<IndicatedItem>();
		}

		public List<CustomTreeNode> GetAllList()
		{
			if (IsExtinguisher) return new List<CustomTreeNode>();
			// Candidates come from the owner's parent node: the relay's segment in mode 1, or its
			// sibling nodes in modes 2, 4 and 5.
			CustomTreeNode parent = Owner.ParentNode;

			switch (LocalMode)
			{
				//выводим список групп индикации в сегменте
				case 1:
					{
						return ApplicationManager.Instance.GetDataController().GetIndicatedPartitionGroupsBySegment(parent.Guid);
					}
				//выводим список индикаторов двухуровневой индикации
				case 2:
				case 4:
				case 5:
					{
						List<DeviceTreeNode> deviceNodes = new List<DeviceTreeNode>();
						List<RelayOutputNode> relayOutputNodes = new List<RelayOutputNode>();
						// Partition nodes are indexed by their Number; two partition siblings with
						// the same Number make Dictionary.Add throw.
						Dictionary<int, CustomTreeNode> all = new Dictionary<int, CustomTreeNode>();
						foreach (CustomTreeNode child in parent.Nodes)
						{
							if (child is LocalPartitionTreeNode)
							{
								all.Add(child.Info.Number, child);
							}
							else if (child is DeviceTreeNode)
							{
								deviceNodes.Add(child as DeviceTreeNode);
							}
							else if (child is RelayOutputNode)
							{
								relayOutputNodes.Add(child as RelayOutputNode);
							}
						}

						List<CustomTreeNode> list = new List<CustomTreeNode>();
						foreach (var deviceNode in deviceNodes)
						{
							// A partition is offered only if some device or relay output sibling
							// points at it. Removing it from the index keeps each partition to a
							// single entry, in first-reference order. E.g. partitions 1, 2 and 3
							// with devices on 2 and 2 and a relay on 3 give [2, 3].
							var curNumber = deviceNode.GetDeviceInfo().LocalPartition;
							if (all.ContainsKey(curNumber))
							{
								list.Add(all[curNumber]);
								all.Remove(curNumber);
							}
						}
						foreach (var relayOutputNode in relayOutputNodes)
						{
							// Each relay output's Info is cast to this class, so any other Info
							// type there throws InvalidCastException.
							var curNumber = ((Info)relayOutputNode.Info).LocalPartition;
							if (all.ContainsKey(curNumber))
							{
								list.Add(all[curNumber]);
								all.Remove(curNumber);
							}
						}
						return list;
					}
			}
			// Mode 3 and unknown modes return null here rather than an empty list.
			return null;
		}

		/// <summary>
		/// The current list's contents are replaced with the given items; nothing happens for
		/// extinguishers or modes outside 1, 2, 4 and 5. SetDenyList applies the same rule to the
		/// deny lists.
		/// </summary>
		public void SetAllowList(NotifyList<IndicatedItem> allowList)
		{
			if (IsExtinguisher) return;
			switch (LocalMode)
			{
				case 1:
					{
						AllowPartitionGroups.Clear();
						AllowPartitionGroups.AddRange(allowList);
					}
					break;
				case 2:
				case 4:
				case 5:
					{
						AllowPartitions.Clear();
						AllowPartitions.AddRange(allowList);
					}
					break;
			}
		}

		public void SetDenyList(NotifyList<IndicatedItem> denyList)
		{
			if (IsExtinguisher) return;
			switch (LocalMode)
			{
				case 1:
					{
						DenyPartitionGroups.Clear();
						DenyPartitionGroups.AddRange(denyList);
					}
					break;
				case 2:
				case 4:
				case 5:
					{
						DenyPartitions.Clear();
						DenyPartitions.AddRange(denyList);
					}
					break;
			}
		}

		public IEnumerable<Guid> GetBlockedItems()
		{
			return new List<Guid>();
		}

		public bool ShowDeviceInConfigurator()
		{
			return false;
		}

		public string GetCaption()
		{
			// The suffix is chosen by priority: extinguisher first, then ShowRazdels (mode 1),
			// then LocalRazdelsEnable (modes 2, 4, 5). Otherwise the bare decorated owner text is
			// returned.
			string info = TextDecorator.Run(Owner);
            if (IsExtinguisher)
			{
				return string.Format("{0}: {1} - {2}", info, LocString.KeyToString("@+Relays_InfoID122-"), LocString.KeyToString("@+Relay_InfoID1155"));
			}
            if (ShowRazdels)
				return string.Format("{0}: {1} - {2}", info,  LocString.KeyToString("@+BaseRelayID118-")
				           , LocString.KeyToString("@+StrelecBaseAlertRelayID386"));
            if (LocalRazdelsEnable)
				return string.Format("{0}: {1} - {2}", info, LocString.KeyToString("@+Relays_InfoID119-")
                       , LocString.KeyToString("@+Relays_InfoID577"));
            return info;
		}

		public string GetAllowText()
		{
			return LocString.KeyToString("@+ExtinguishersConfigurationControl2.DesignerID25");
		}

		public string GetDenyText()
		{
			return "";
		}

		public string GetAllListText()
		{
			return LocString.KeyToString("@+AttensionGroupConfigurationForm.DesignerID28");
		}

		public bool Enabled()
		{
			return !IsExtinguisher;
		}

		public bool IsAutoAddAllowListEnabled()
		{
			return false;
		}
		#endregion
		#region IGarbage

		public void Clean()
		{
			// Each of the four lists drops entries whose Guid no longer resolves to a node. Stale
			// items are gathered first and removed in a second pass so the list is not modified
			// while it is being enumerated.
			var nodes = ApplicationManager.Instance.GetDataController();
			var list_del = new List<IndicatedItem>();
			foreach (IndicatedItem item in AllowPartitionGroups)
			{
				if (nodes.GetNode(this, item.Guid) == null)
					list_del.Add(item);
			}
			foreach (IndicatedItem item in list_del)
			{
				AllowPartitionGroups.Remove(item);
			}
			list_del.Clear();

			foreach (IndicatedItem item in AllowPartitions)
			{
				if (nodes.GetNode(this, item.Guid) == null)
					list_del.Add(item);
			}
			foreach (IndicatedItem item in list_del)
			{
				AllowPartitions.Remove(item);
			}
			list_del.Clear();


			foreach (IndicatedItem item in DenyPartitionGroups)
			{
				if (nodes.GetNode(this, item.Guid) == null)
					list_del.Add(item);
			}
			foreach (IndicatedItem item in list_del)
			{
				DenyPartitionGroups.Remove(item);
			}
			list_del.Clear();

			foreach (IndicatedItem item in DenyPartitions)
			{
				if (nodes.GetNode(this, item.Guid) == null)
					list_del.Add(item);
			}
			foreach (IndicatedItem item in list_del)
			{
				DenyPartitions.Remove(item);
			}
		}
		#endregion

		#region Implementation of BaseCustomInfo
		
		public override bool IsTheSame(BaseCustomInfo info)
		{
			// Any Relay with the same number counts as the same, whatever its concrete class or
			// other settings.
			return ((info is Relay) && (number == info.Number));
		}

		#endregion
	}

	/// <summary>
	/// Only raises a configurator event for allow/deny objects. The base EditValue returns the
	/// value unchanged, so the edit itself happens in whatever handles that event.
	/// </summary>
	internal class editor : UITypeEditor
	{
		public override System.Object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, System.Object value)
		{
			if (context.Instance is IAllowDenyInfo)
			{
               LowEventManager.Instance.ReiseConfigurator(EventType.SelectedNodeInProject, context.Instance);
			}
			
			return base.EditValue(context, provider, value);
		}

		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			// Modal style makes the property grid show a button that invokes EditValue.
			return System.Drawing.Design.UITypeEditorEditStyle.Modal;
		}
	}
    internal class SwitchTypeConverter : BaseByteToStringConverter
    {
        /// <summary>
        /// Maps relay type bytes to localized labels; values 6 and 12 have no entry here, while the
        /// default type 31 does.
        /// </summary>
        public override void FillModes()
        {
            modes.Add(0, LocString.KeyToString("@+Relays_InfoID1070"));
            modes.Add(1, LocString.KeyToString("@+Relays_InfoID459"));
            modes.Add(2, LocString.KeyToString("@+RelayID63"));
            modes.Add(3, LocString.KeyToString("@+RelayID64"));
            modes.Add(4, LocString.KeyToString("@+BaseRelayID951"));
            modes.Add(5, LocString.KeyToString("@+BaseBSLRelayID952"));
            modes.Add(7, LocString.KeyToString("@+proxyID1142"));
            modes.Add(8, LocString.KeyToString("@+Relays_InfoID650"));
            modes.Add(9, LocString.KeyToString("@+Relays_InfoID1063"));
            modes.Add(10, LocString.KeyToString("@+Relays_InfoID309"));
            modes.Add(11, LocString.KeyToString("@+BaseRelayID437"));
			modes.Add(31, LocString.KeyToString("@+BaseBSLRelayID672"));
        }
    }
}
