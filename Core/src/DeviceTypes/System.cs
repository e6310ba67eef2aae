/*
 * Abstract system that is the root of the configuration. It stores the system number, the
 * time-sync flag and an optional crypto key. A number change resets the programmed state of the
 * whole system and updates the owner's displayed address. Subclasses say whether they are
 * multi-segment and may supply a reader runner, a state reader, the setup for a new project and a
 * default state vector type. The base versions return null, throw or do nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using Localization;
using Localization.Attributes;
using Core.Attributes;
using System.Drawing;
using Core.tree;
using Core.Converters;
namespace Core.DeviceTypes
{
    [Serializable]
    public abstract class System:DeviceCustomInfo
    {
        protected System()
        {
            // New systems take their time from the PC by default.
            synchroTime = true;
        }
        [PropertyOrder(120)]
        [DisplayNameLoc("SystemID537")]
        [CategoryLoc("BaseRelayID87")]
        public override int Number
        {
            get { return number; }
            set 
            {
                // Only 1 to 255 is accepted. Any other value, for example 0 or 256, shows an error
                // box and keeps the old number.
                if (value > 0 && value <= 255)
                {
                    if (number != value)
                    {
                        // The whole system's programmed state is dropped only when the number
                        // actually changes.
                        DropProgrammedForWholeSystem();
                    }
                    number = value;
                    if (Owner != null) { 
                        Owner.CustomAddres = value.ToString(); 
                    }
                } else MessageBox.Show(LocString.KeyToString("SystemID1192"), LocString.KeyToString("SystemID581"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        [PropertyOrder(130)]
        [DisplayNameLoc("Время с ПК")]
        [CategoryLoc("BaseRelayID87")]
        [TypeConverter(typeof(BooleanOffOnTypeConverter))]
        public bool SynchroTime
        {
            get { return synchroTime; }
            set { synchroTime = value; }
        }
        [CategoryLoc("Отладка")]
        [ReadOnly(true)]
        public byte[] CryptoKey
        {
            get { return cryptoKey; }
            set { cryptoKey = value; }
        }
        [ReadOnly(true)]
        [CategoryLoc("Отладка")]
        public bool IsCryptoEnable { get { return cryptoKey != null; } }

        [ReadOnly(true)]
        [CategoryLoc("Отладка")]
        [XmlIgnore]
        public bool IsMultiSegmentSystem { get { return GetSegmentsSystemType(); } }



        public static string TypeDescription()
        {
            return LocString.KeyToString("SystemID581");
        }
        public static Image Icon()
        {
            return ImageRes.System;
        }
        public virtual IReaderRuner GetReaderRuner()
        {
            // Systems without a reader runner return null, so callers have to handle null.
            return null;
        }

        /// <summary>Читатель состояния приборов сегмента segmentGuid; система без своего читателя его не дает</summary>
        public virtual BaseDeviceStateReader GetDeviceStateReader(IBaseHWEventManager manager, IAdapter adapter, Guid segmentGuid)
        {
            // The exception message carries the base System description, because the static
            // TypeDescription here is the base one.
            throw new NotSupportedException(TypeDescription());
        }

        /// <summary>
        /// Наполнить новую конфигурацию системы (сегменты и их приборы). Система, которая этого не делает,
        /// получает от модели данных один пустой сегмент.
        /// </summary>
        public virtual void CreateNewProject()
        {
        }

        /// <summary>
        /// Тип состояния приборов системы, если управление прибора не задаёт свой (null - не задан)
        /// </summary>
        public virtual Type GetDefaultStateVectorType()
        {
            // Null means the system sets no default state type.
            return null;
        }
    }
}
