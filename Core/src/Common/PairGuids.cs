using System;
using System.Runtime.Serialization;

namespace Core.Common
{
    /// <summary>Класс, который описывает пару guid-ов для posNode</summary>
    [DataContract]
    public class PairGuids
    {
        /// <summary>Гуид ноды</summary>
        private Guid nodeGuid;

        /// <summary>Гуид родительской ноды</summary>
        private Guid parentGuid;

        /// <summary>Конструктор пустой пары (оба гуида пустые)</summary>
        public PairGuids()
        {
        }

        /// <summary>Конструктор</summary>
        public PairGuids(Guid nodeGuid)
        {
            // ParentGuid stays Guid.Empty.
            this.nodeGuid = nodeGuid;
        }

        /// <summary>Конструктор, который инициализирует оба поля класса</summary>
        public PairGuids(Guid nodeGuid, Guid parentGuid)
        {
            this.nodeGuid = nodeGuid;
            this.parentGuid = parentGuid;
        }

        /// <summary>Свойство, описывающее гуид ноды</summary>
        [DataMember]
        public Guid NodeGuid
        {
            get
            {
                return nodeGuid;
            }

            set
            {
                nodeGuid = value;
            }
        }

        /// <summary>Свойство, описывающее гуид родительской ноды</summary>
        [DataMember]
        public Guid ParentGuid
        {
            get
            {
                return parentGuid;
            }

            set
            {
                parentGuid = value;
            }
        }

        /// <summary>Проверка на равенство объекта с текущих объектом</summary>
        /// <param name="obj">Проверяемый объект</param>
        /// <returns>Равен или нет</returns>
        public bool Equals(PairGuids obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Equal when both node and parent guids match.
            return obj.nodeGuid.Equals(this.nodeGuid) && obj.parentGuid.Equals(this.parentGuid);
        }

        /// <summary>Проверка на равенство объекта с текущих объектом</summary>
        /// <param name="obj">Проверяемый объект</param>
        /// <returns>Равен или нет</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact type, so a derived instance never equals a PairGuids.
            if (obj.GetType() != typeof(PairGuids))
            {
                return false;
            }

            return this.Equals((PairGuids)obj);
        }

        /// <summary>Расчитывает хеш код для текущего объекта</summary>
        /// <returns>Хеш код объекта</returns>
        public override int GetHashCode()
        {
            // The multiply keeps (a, b) and (b, a) apart in most cases. Both guids are mutable, so
            // changing one after insertion into a hash-based collection breaks lookups.
            return (this.nodeGuid.GetHashCode() * 397) ^ this.parentGuid.GetHashCode();
        }
    }
}
