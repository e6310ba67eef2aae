/*
 * Holds three packet counters for a connection: packets received at layer 2, transmission errors,
 * and packets passed to layer 3. Each counter is a data-contract member.
 */
using System.Runtime.Serialization;

namespace Core
{
    /// <summary>
    /// Статус состояния соединения
    /// </summary>
    [DataContract]
    public class IRetrieveStatus
    {
        protected int layer2Received;
        protected int transmissionErrors;
        protected int layer3Transmitted;
        
        /// <summary>
        /// Количество поступивших на уровень 2 пакетов
        /// </summary>
        [DataMember]
        public int Layer2Received
        {
            get { return layer2Received; }
            set { layer2Received = value; }
        }

        /// <summary>
        /// Количество ошибок при передаче
        /// </summary>
        [DataMember]
        public int TransmissionErrors
        {
            get { return transmissionErrors; }
            set { transmissionErrors = value; }
        }

        /// <summary>
        /// Количество переданных пакетов уровню 3
        /// </summary>
        [DataMember]
        public int Layer3Transmitted
        {
            get { return layer3Transmitted; }
            set { layer3Transmitted = value; }
        }

        /// <summary>
        /// Returns a new base-type instance with the three counters copied, so later updates to
        /// either object do not affect the other.
        /// </summary>
        public IRetrieveStatus Clone()
        {
            IRetrieveStatus ret = new IRetrieveStatus();
            ret.Layer2Received = layer2Received;
            ret.Layer3Transmitted = layer3Transmitted;
            ret.TransmissionErrors = transmissionErrors;

            return ret;
        }
    }
}
