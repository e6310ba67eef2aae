/*
 * Holds warning, disrepair, break and delay flags plus a guard-state enum for one proxy object,
 * and shows them in a property grid and as a one-line text summary. Each property only reads or
 * writes its backing field. All display behaviour comes from attributes: group and property order
 * numbers, localized category and name keys, a type converter for the shown value and an
 * indication type that picks the colours. ToString reads the same properties in its own fixed
 * order, joins the localized names of the set flags and wraps them together with the guard-state
 * text.
 */
namespace Core.Managment
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Design;
    using Core.Attributes;
    using Localization;
    using Localization.Attributes;

    public class proxy : BaseProxy
    {
        /// <summary>
        /// Backs WarningGuard; like every bool field here it starts false, so a new object adds no
        /// flag names in ToString.
        /// </summary>
        private bool warningGuard;

        /// <summary>
        /// Backs WarningFire, the first flag ToString checks even though its property order is 2.
        /// </summary>
        private bool warningFire;

        /// <summary>
        /// Backs WarningFireAttension, the only warning flag that uses FireAttenstionIndication
        /// instead of WarningIndication.
        /// </summary>
        private bool warningFireAttension;

        /// <summary>
        /// Backs WarningTechnological; when set, it also suppresses the break text in ToString.
        /// </summary>
        private bool warningTechnological;

        /// <summary>
        /// Backs WarningCompulsion, shown fifth in warning group 5.
        /// </summary>
        private bool warningCompulsion;

        /// <summary>
        /// Backs WarningPanic; when set, it also suppresses the break text in ToString.
        /// </summary>
        private bool warningPanic;

        /// <summary>
        /// Backs DisrepairsDisrepair, first of the three disrepair flags shown in group 4.
        /// </summary>
        private bool disrepairsDisrepair;

        /// <summary>
        /// Backs DisrepairsBreaking; ToString checks it before the other two disrepair flags.
        /// </summary>
        private bool disrepairsBreaking;

        /// <summary>
        /// Backs DisrepairsRound, the last disrepair flag ToString checks.
        /// </summary>
        private bool disrepairsRound;

        /// <summary>
        /// Backs Break; ToString reports it only while the panic, guard and technological warnings
        /// are all clear.
        /// </summary>
        private bool breaking;

        /// <summary>
        /// Backs DelaysGuardOn; ToString maps only GuardEnum.GuardOn and GuardOff to text, and any
        /// other value gives an empty guard part.
        /// </summary>
        private GuardEnum delaysGuardOn;

        /// <summary>
        /// Backs DelaysDelay, which is shown through DelayConvertor rather than the standard
        /// converter.
        /// </summary>
        private bool delaysDelay;

        /// <summary>
        /// Backs DelaysReGuard, the last flag ToString checks.
        /// </summary>
        private bool delaysReGuard;

        /// <summary>
        /// Получает/Устанавливает запись о состоянии 111 сработки шлейфа
        /// </summary>
        [GroupPropertyOrder(5)]
        [PropertyOrder(1)]
        [ReadOnly(true)]
        [DisplayNameLoc("@+InputModulID793")]
        [ManagmentItemIndicationType(typeof(WarningIndication))]
        [CategoryLoc("@+proxyID1142")]
        [TypeConverter(typeof(StandartTypeConverter))]
        public bool WarningGuard
        {
            // StandartTypeConverter shows true as a localized word and false as "-".
            // WarningIndication paints the text "True" white on red and any other text black on
            // white.
            get
            {
                return this.warningGuard;
            }

            set
            {
                this.warningGuard = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether warning fire
        /// </summary>
        [PropertyOrder(2)]
        [CategoryLoc("@+proxyID1142")]
        [DisplayNameLoc("@+Relays_InfoID876")]
        [ReadOnly(true)]
        [TypeConverter(typeof(StandartTypeConverter))]
        [ManagmentItemIndicationType(typeof(WarningIndication))]
        [GroupPropertyOrder(5)]
        public bool WarningFire
        {
            get
            {
                return this.warningFire;
            }

            set
            {
                this.warningFire = value;
            }
        }

        /// <summary>
        /// Получает/Устанавливает запись о состоянии 113 внимания пожар
        /// </summary>
        [ReadOnly(true)]
        [ManagmentItemIndicationType(typeof(FireAttenstionIndication))]
        [GroupPropertyOrder(5)]
        [PropertyOrder(3)]
        [CategoryLoc("@+proxyID1142")]
        [DisplayNameLoc("@+proxyID877")]
        [TypeConverter(typeof(StandartTypeConverter))]
        public bool WarningFireAttension
        {
            get
            {
                return this.warningFireAttension;
            }

            set
            {
                this.warningFireAttension = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether warning technological
        /// </summary>
        [PropertyOrder(4)]
        [GroupPropertyOrder(5)]
        [ReadOnly(true)]
        [TypeConverter(typeof(StandartTypeConverter))]
        [DisplayNameLoc("@+Relays_InfoID1116")]
        [ManagmentItemIndicationType(typeof(WarningIndication))]
        [CategoryLoc("@+proxyID1142")]
        public bool WarningTechnological
        {
            get
            {
                return this.warningTechnological;
            }

            set
            {
                this.warningTechnological = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether warning compulsion
        /// </summary>
        [GroupPropertyOrder(5)]
        [ManagmentItemIndicationType(typeof(WarningIndication))]
        [TypeConverter(typeof(StandartTypeConverter))]
        [CategoryLoc("@+proxyID1142")]
        [DisplayNameLoc("@+proxyID939")]
        [ReadOnly(true)]
        [PropertyOrder(5)]
        public bool WarningCompulsion
        {
            get
            {
                return this.warningCompulsion;
            }

            set
            {
                this.warningCompulsion = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether warning panic
        /// </summary>
        [TypeConverter(typeof(StandartTypeConverter))]
        [DisplayNameLoc("@+proxyID835")]
        [GroupPropertyOrder(5)]
        [PropertyOrder(6)]
        [CategoryLoc("@+proxyID1142")]
        [ReadOnly(true)]
        [ManagmentItemIndicationType(typeof(WarningIndication))]
        public bool WarningPanic
        {
            get
            {
                return this.warningPanic;
            }

            set
            {
                this.warningPanic = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether datagram disrepair avarize
        /// </summary>
        [TypeConverter(typeof(StandartTypeConverter))]
        [ReadOnly(true)]
        [PropertyOrder(7)]
        [DisplayNameLoc("@+proxyID746")]
        [ManagmentItemIndicationType(typeof(DisrepairsIndication))]
        [CategoryLoc("@+Relays_InfoID650")]
        [GroupPropertyOrder(4)]
        public bool DisrepairsDisrepair
        {
            get
            {
                return this.disrepairsDisrepair;
            }

            set
            {
                this.disrepairsDisrepair = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether datagram disrepair breaking
        /// </summary>
        [GroupPropertyOrder(4)]
        [TypeConverter(typeof(StandartTypeConverter))]
        [CategoryLoc("@+Relays_InfoID650")]
        [ManagmentItemIndicationType(typeof(DisrepairsIndication))]
        [PropertyOrder(8)]
        [DisplayNameLoc("@+IntegralStateVectorID306")]
        [ReadOnly(true)]
        public bool DisrepairsBreaking
        {
            get
            {
                return this.disrepairsBreaking;
            }

            set
            {
                this.disrepairsBreaking = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether datagram disrepair round
        /// </summary>
        [ManagmentItemIndicationType(typeof(DisrepairsIndication))]
        [ReadOnly(true)]
        [GroupPropertyOrder(4)]
        [CategoryLoc("@+Relays_InfoID650")]
        [PropertyOrder(9)]
        [TypeConverter(typeof(StandartTypeConverter))]
        [DisplayNameLoc("@+Relays_InfoID749")]
        public bool DisrepairsRound
        {
            get
            {
                return this.disrepairsRound;
            }

            set
            {
                this.disrepairsRound = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether break
        /// </summary>
        [TypeConverter(typeof(StandartTypeConverter))]
        [ManagmentItemIndicationType(typeof(OfflineWarningIndication))]
        [CategoryLoc("@+proxyID606")]
        [GroupPropertyOrder(3)]
        [PropertyOrder(10)]
        [DisplayNameLoc("@+IntegralStateVectorID602")]
        [ReadOnly(true)]
        public bool Break
        {
            // Break sits alone in group 3 and uses OfflineWarningIndication, apart from the
            // warning and disrepair groups.
            get
            {
                return this.breaking;
            }

            set
            {
                this.breaking = value;
            }
        }

        /// <summary>
        /// Gets or sets Состояние реле по ходу задержек
        /// </summary>
        [ManagmentItemIndicationType(typeof(DelaysIndication))]
        [TypeConverter(typeof(GuardOnConvertor))]
        [GroupPropertyOrder(2)]
        [DisplayNameLoc("@+proxyID791")]
        [ReadOnly(true)]
        [CategoryLoc("@+proxyID312")]
        [PropertyOrder(11)]
        public GuardEnum DelaysGuardOn
        {
            // Unlike the bool properties, this value is shown through GuardOnConvertor.
            get
            {
                return this.delaysGuardOn;
            }

            set
            {
                this.delaysGuardOn = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether delay
        /// </summary>
        [DisplayNameLoc("@+proxyID432")]
        [GroupPropertyOrder(2)]
        [ReadOnly(true)]
        [PropertyOrder(12)]
        [TypeConverter(typeof(DelayConvertor))]
        [ManagmentItemIndicationType(typeof(DelaysIndication))]
        [CategoryLoc("@+proxyID312")]
        public bool DelaysDelay
        {
            get
            {
                return this.delaysDelay;
            }

            set
            {
                this.delaysDelay = value;
            }
        }

        /// <summary>
        /// Получает/Устанавливает значение перевзятия на охрану
        /// </summary>
        [ReadOnly(true)]
        [DisplayNameLoc("@+proxyID844")]
        [PropertyOrder(13)]
        [TypeConverter(typeof(StandartTypeConverter))]
        [GroupPropertyOrder(2)]
        [ManagmentItemIndicationType(typeof(DelaysIndication))]
        [CategoryLoc("@+proxyID312")]
        public bool DelaysReGuard
        {
            get
            {
                return this.delaysReGuard;
            }

            set
            {
                this.delaysReGuard = value;
            }
        }

        /// <summary>
        /// Переопределение строчного представления 
        /// </summary>
        /// <returns> представление объекта типа <see cref="proxy"/></returns>
        public override string ToString()
        {
            // Each set flag appends its localized name followed by one space, so res ends with a
            // space whenever at least one flag is set.
            string res = string.Empty;
            // Flags are checked in this order rather than property order: fire, panic, compulsion,
            // guard, technological, fire attention, delay, disrepair breaking, disrepair, round,
            // break, re-guard. The names appear in the text in that same order.
            if (this.WarningFire)
            {
                res += LocString.KeyToString(500184391) + " ";
            }

            if (this.WarningPanic)
            {
                res += LocString.KeyToString(500184382) + " ";
            }

            if (this.WarningCompulsion)
            {
                res += LocString.KeyToString(500184395) + " ";
            }

            if (this.WarningGuard)
            {
                res += LocString.KeyToString(500184284) + " ";
            }

            if (this.WarningTechnological)
            {
                res += LocString.KeyToString(500184324) + " ";
            }

            if (this.WarningFireAttension)
            {
                res += LocString.KeyToString(500184486) + " ";
            }

            if (this.DelaysDelay)
            {
                res += LocString.KeyToString(500184499) + " ";
            }

            if (this.DisrepairsBreaking)
            {
                res += LocString.KeyToString(500184516) + " ";
            }

            if (this.DisrepairsDisrepair)
            {
                res += LocString.KeyToString(500184415) + " ";
            }

            if (this.DisrepairsRound)
            {
                res += LocString.KeyToString(500184432) + " ";
            }

            // Break is skipped when any of the panic, guard or technological warnings is set. For
            // example, Break true with WarningPanic true adds nothing here.
            if (!this.WarningPanic && !this.WarningGuard && !this.WarningTechnological && this.Break)
            {
                res += LocString.KeyToString(500184467) + " ";
            }

            if (this.DelaysReGuard)
            {
                res += LocString.KeyToString(500184626) + " ";
            }

            // Guard stays empty unless DelaysGuardOn is GuardOn or GuardOff.
            string guard = string.Empty;
            if (DelaysGuardOn == GuardEnum.GuardOn)
            {
                guard = LocString.KeyToString(500188261);
            }
            else if (DelaysGuardOn == GuardEnum.GuardOff)
            {
                guard = LocString.KeyToString(500188287);
            }

            // An empty res here means no flag added a name.
            if (res != string.Empty)
            {
                // Drops the last two characters of res, the trailing space among them, before the
                // list is placed into the format.
                res = res.Remove(res.Length - 2);
                // The localized format string receives the flag list as argument 0 and the guard
                // text as argument 1.
                res = string.Format(LocString.KeyToString(500184639), res, guard);
            }
            else
            {
                // With no flags set, the result is only the guard text, which may itself be empty.
                res = guard;
            }

            return res;
        }
    }
}
