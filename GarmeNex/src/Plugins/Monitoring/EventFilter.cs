/*
 * Holds a set of on/off event-category switches, which a segment controller's info can supply
 * through IEventFilterHolder, saved with XmlSerializer and edited in a property grid. Each
 * protected field backs one public virtual property whose getter and setter only read and write
 * it, so the fields are the only state and no flag depends on another. The attributes give every
 * property a localized name, the same localized category, an off/on text converter and a sort
 * position, and each carries the same LocalMode and ViewMode dynamic-property attributes. Alarm,
 * fire alarm and technological faults start enabled; the rest start disabled.
 */
using Core.Attributes;
using Core.Converters;
using Core.Events;
using Localization.Attributes;
using System;
using System.ComponentModel;
using System.Xml.Serialization;



namespace GarmeNex.Plugins.Monitoring
{

	/// <summary>
	/// XmlSerializer reads and writes only the public properties, so the protected fields are saved
	/// through them; the root namespace Monitoring is checked on load, so changing it makes files
	/// written earlier fail to deserialize.
	/// </summary>
	[Serializable]
	[XmlRoot(Namespace = ("Monitoring"))]
	public class EventFilter
	{
		/// <summary>
		/// These initializers run in the parameterless constructor that XmlSerializer calls before
		/// assigning elements, so a flag missing from a saved file keeps the default given here.
		/// </summary>
		protected bool filterGuardUnguard = false;
		protected bool filterSbros = false;
		/// <summary>
		/// Enabled by default, as are the fire-alarm and technological-fault flags below; changing
		/// a default affects new filters and any loaded file that omits the flag.
		/// </summary>
		protected bool filterAlarm = true;
		protected bool filterGuardDelay = false;
		protected bool filterFireAlarm = true;
		protected bool filterTechnofaults = true;
		protected bool filterMalfunction = false;
		protected bool filterProgramming = false;
		protected bool filterSwitchOn = false;
		protected bool filterOutputActive = false;
		protected bool filterHacks = false;
		protected bool filterAupt = false;

		/// <summary>
		/// ”ход объекта и выход объекта
		/// </summary>
		[DisplayNameLoc("@+IntegralCommunicatorID918")]
		[CategoryLoc("@+EventFilterID141")]
		[TypeConverter(typeof(BooleanOffOnTypeConverter))]
		[DynamicPropertyFilter("LocalMode", "1")]
		[DynamicPropertyByViewmode("ViewMode", "1")]
		[PropertyOrder(10)]
		public virtual bool FilterGuardUnguard
		{
			// Plain pass-through with no validation, change notification or effect on other flags;
			// the same holds for every property below.
			get { return filterGuardUnguard; }
			set { this.filterGuardUnguard = value; }
		}

		/// <summary>
		/// Ѕрос событий
		/// </summary>
		[DisplayNameLoc("@+KS_InfoID1021")]
		[CategoryLoc("@+EventFilterID141")]
		[TypeConverter(typeof(BooleanOffOnTypeConverter))]
		[DynamicPropertyFilter("LocalMode", "1")]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
		[PropertyOrder(20)]
		public virtual bool FilterSbros
		{
			// Its display-name key comes from the KS_Info resource set rather than the EventFilter
			// one, as with several others here, so renaming resources means checking each prefix
			// used.
			get { return filterSbros; }
			set { this.filterSbros = value; }
		}

		/// <summary>
		/// «ахват
		/// </summary>
		[DisplayNameLoc("@+IntegralCommunicatorID797")]
		[CategoryLoc("@+EventFilterID141")]
		[TypeConverter(typeof(BooleanOffOnTypeConverter))]
		[DynamicPropertyFilter("LocalMode", "1")]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
		[PropertyOrder(30)]
		public virtual bool FilterAlarm
		{
			get { return filterAlarm; }
			set { this.filterAlarm = value; }
		}

		/// <summary>
		/// “ревожный пуск гаммы ѕ
		/// </summary>
		[DisplayNameLoc("@+EventFilterID438")]
		[CategoryLoc("@+EventFilterID141")]
		[TypeConverter(typeof(BooleanOffOnTypeConverter))]
		[DynamicPropertyFilter("LocalMode", "1")]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
		[PropertyOrder(40)]
		public virtual bool FilterGuardDelay
		{
			// PropertyOrder steps by ten from 10 to 120 across the class, which leaves gaps where
			// a new flag can be placed between existing ones in the grid.
			get { return filterGuardDelay; }
			set { this.filterGuardDelay = value; }
		}

		/// <summary>
		/// ѕожар
		/// </summary>
		[DisplayNameLoc("@+EventFilterID879")]
		[CategoryLoc("@+EventFilterID141")]
		[TypeConverter(typeof(BooleanOffOnTypeConverter))]
		[DynamicPropertyFilter("LocalMode", "1")]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
		[PropertyOrder(50)]
		public virtual bool FilterFireAlarm
		{
			get { return filterFireAlarm; }
			set { this.filterFireAlarm = value; }
		}

		/// <summary>
		/// “ехнологич. нарушени¤
		/// </summary>
		[DisplayNameLoc("@+EventFilterID1117")]
		[CategoryLoc("@+EventFilterID141")]
		[TypeConverter(typeof(BooleanOffOnTypeConverter))]
		[DynamicPropertyFilter("LocalMode", "1")]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
		[PropertyOrder(60)]
		public virtual bool FilterTechnofaults
		{
			get { return filterTechnofaults; }
			set { this.filterTechnofaults = value; }
		}
		/// <summary>
		/// Ќеисправность
		/// </summary>
		[DisplayNameLoc("@+EventFilterID651")]
		[CategoryLoc("@+EventFilterID141")]
		[TypeConverter(typeof(BooleanOffOnTypeConverter))]
		[DynamicPropertyFilter("LocalMode", "1")]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
		[PropertyOrder(70)]
		public virtual bool FilterMalfunction
		{
			get { return filterMalfunction; }
			set { this.filterMalfunction = value; }
		}

		/// <summary>
		/// ѕрограммирование
		/// </summary>
		[DisplayNameLoc("@+KS_InfoID944")]
		[CategoryLoc("@+EventFilterID141")]
		[TypeConverter(typeof(BooleanOffOnTypeConverter))]
		[DynamicPropertyFilter("LocalMode", "1")]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
		[PropertyOrder(80)]
		public virtual bool FilterProgramming
		{
			get { return filterProgramming; }
			set { this.filterProgramming = value; }
		}

		/// <summary>
		/// ¬ключение/выключение
		/// </summary>
		[DisplayNameLoc("@+EventFilterID322")]
		[CategoryLoc("@+EventFilterID141")]
		[TypeConverter(typeof(BooleanOffOnTypeConverter))]
		[DynamicPropertyFilter("LocalMode", "1")]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
		[PropertyOrder(90)]
		public virtual bool FilterSwitchOn
		{
			get { return filterSwitchOn; }
			set { this.filterSwitchOn = value; }
		}

		/// <summary>
		/// —ирена/табло
		/// </summary>
		[DisplayNameLoc("@+IntegralCommunicatorID271")]
		[CategoryLoc("@+EventFilterID141")]
		[TypeConverter(typeof(BooleanOffOnTypeConverter))]
		[DynamicPropertyFilter("LocalMode", "1")]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
		[PropertyOrder(100)]
		public virtual bool FilterOutputActive
		{
			get { return filterOutputActive; }
			set { this.filterOutputActive = value; }
		}

		/// <summary>
		/// Ќесанкционированный доступ
		/// </summary>
		[DisplayNameLoc("@+EventFilterID307")]
		[CategoryLoc("@+EventFilterID141")]
		[TypeConverter(typeof(BooleanOffOnTypeConverter))]
		[DynamicPropertyFilter("LocalMode", "1")]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
		[PropertyOrder(110)]
		public virtual bool FilterHacks
		{
			get { return filterHacks; }
			set { this.filterHacks = value; }
		}

		/// <summary>
		/// јѕтревога
		/// </summary>
		[DisplayNameLoc("@+EventFilterID276")]
		[CategoryLoc("@+EventFilterID141")]
		[TypeConverter(typeof(BooleanOffOnTypeConverter))]
		[DynamicPropertyFilter("LocalMode", "1")]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
		[PropertyOrder(120)]
		public virtual bool FilterAupt
		{
			// Last in grid order at 120; a flag added after it needs a field, a property with the
			// same category and mode attributes, and a higher order value.
			get { return filterAupt; }
			set { this.filterAupt = value; }
		}
	}
}
